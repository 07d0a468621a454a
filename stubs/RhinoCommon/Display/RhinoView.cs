// RhinoCommon stand-in: Rhino.Display.RhinoView, a document view with one viewport.
using System;
using System.Drawing;

namespace Rhino.Display
{
  public partial class RhinoView
  {
    readonly RhinoViewport m_viewport;

    internal RhinoView(RhinoDoc doc, string name)
    {
      Document = doc;
      m_viewport = new RhinoViewport(this, name);
    }

    public RhinoDoc Document { get; }
    public RhinoViewport ActiveViewport => m_viewport;
    public RhinoViewport MainViewport => m_viewport;
    public Guid ActiveViewportID => m_viewport.Id;
    /// <summary>
    /// Only stores the flag here; RhinoCommon maximizes or restores the view when it is set.
    /// </summary>
    public bool Maximized { get; set; }

    public Size Size
    {
      get => m_viewport.Size;
      set => m_viewport.Size = value;
    }
    public Rectangle Bounds => new Rectangle(Point.Empty, m_viewport.Size);
    public Rectangle ClientRectangle => new Rectangle(Point.Empty, m_viewport.Size);
    public Rectangle ScreenRectangle => new Rectangle(Point.Empty, m_viewport.Size);

    // the view's client area is at the screen's origin here
    public Point ClientToScreen(Point clientPoint) => clientPoint;
    public Point ScreenToClient(Point screenPoint) => screenPoint;

    public void Redraw() => DisplayPipeline.DrawView(this, null, Size.Empty);

    public Bitmap CaptureToBitmap(Size size) => DisplayPipeline.DrawToBitmap(m_viewport, size.Width, size.Height);

    public Bitmap CaptureToBitmap() => CaptureToBitmap(Size);

    public override string ToString() => m_viewport.Name;
  }
}
