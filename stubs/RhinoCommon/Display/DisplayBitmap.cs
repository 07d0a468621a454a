// RhinoCommon stand-in: Rhino.Display.DisplayBitmap, a bitmap that DisplayPipeline.DrawSprite draws.
using System;
using System.Drawing;

namespace Rhino.Display
{
  public partial class DisplayBitmap : IDisposable
  {
    public DisplayBitmap(Bitmap bitmap)
    {
      Bitmap = bitmap;
    }

    internal Bitmap Bitmap { get; private set; }

    public Size Size => Bitmap?.Size ?? Size.Empty;

    /// <summary>
    /// Frees nothing here, unlike RhinoCommon; it only drops the bitmap.
    /// </summary>
    public void Dispose()
    {
      Bitmap = null;
    }
  }
}
