// RhinoCommon stand-in: Rhino.DocObjects.ObjRef.Surface, the referenced surface (a surface object or a one-face brep's face).
using Rhino.Geometry;

namespace Rhino.DocObjects
{
  public partial class ObjRef
  {
    /// <summary>The referenced surface, or the face of a one-face brep; null otherwise.</summary>
    public Surface Surface()
    {
      var surface = m_object?.Geometry as Surface;
      if (surface != null)
        return surface;
      var brep = m_object?.Geometry as Brep;
      return brep != null && brep.Faces.Count == 1 ? brep.Faces[0] : null;
    }
  }
}
