// RhinoCommon stand-in: Rhino.DocObjects.ObjRef, a reference to a document object (what object getters hand back).
using System;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
  public partial class ObjRef
  {
    readonly RhinoObject m_object;

    public ObjRef(RhinoObject rhinoObject)
    {
      m_object = rhinoObject;
    }

    public Guid ObjectId => m_object != null ? m_object.Id : Guid.Empty;

    public RhinoObject Object() => m_object;

    /// <summary>The referenced object's geometry.</summary>
    public GeometryBase Geometry() => m_object?.Geometry;

    /// <summary>The referenced brep; null when the object is not a brep.</summary>
    public Brep Brep() => m_object?.Geometry as Brep;

    /// <summary>The referenced mesh; null when the object is not a mesh.</summary>
    public Mesh Mesh() => m_object?.Geometry as Mesh;

    /// <summary>The referenced curve; null when the object is not a curve.</summary>
    public Curve Curve() => m_object?.Geometry as Curve;
  }
}
