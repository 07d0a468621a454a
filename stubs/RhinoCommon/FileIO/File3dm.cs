// RhinoCommon stand-in: Rhino.FileIO; src/ imports the namespace and uses none of its members.
namespace Rhino.FileIO
{
  public partial class File3dm
  {
  }
}
