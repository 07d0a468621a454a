// RhinoCommon stand-in: Rhino.DocObjects.ObjectAttributes, the name, layer, colour, material and mode of a document object.
using System.Drawing;

namespace Rhino.DocObjects
{
  public partial class ObjectAttributes : Rhino.Runtime.CommonObject
  {
    public ObjectAttributes() { }

    public string Name { get; set; }
    public int LayerIndex { get; set; }
    public int MaterialIndex { get; set; } = -1;
    public ObjectMaterialSource MaterialSource { get; set; }
    public ObjectColorSource ColorSource { get; set; }
    public Color ObjectColor { get; set; } = Color.Black;
    public ObjectMode Mode { get; set; }

    public ObjectAttributes Duplicate()
    {
      return (ObjectAttributes)MemberwiseClone();
    }
  }
}
