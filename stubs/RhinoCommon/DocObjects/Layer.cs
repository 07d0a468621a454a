// RhinoCommon stand-in: Rhino.DocObjects.Layer, one layer of a document.
using System.Drawing;

namespace Rhino.DocObjects
{
  public partial class Layer : Rhino.Runtime.CommonObject
  {
    internal Layer(string name)
    {
      Name = name;
    }

    public string Name { get; set; }
    public Color Color { get; set; } = Color.Black;
    public int RenderMaterialIndex { get; set; } = -1;
  }
}
