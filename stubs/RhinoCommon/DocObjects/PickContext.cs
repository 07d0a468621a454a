// RhinoCommon stand-in: Rhino.DocObjects.PickContext, handed to RhinoObject.OnPick when an object is picked.
namespace Rhino.DocObjects
{
  public partial class PickContext
  {
    public PickContext() { }
  }
}
