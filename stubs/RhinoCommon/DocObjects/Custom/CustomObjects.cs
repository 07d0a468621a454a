// RhinoCommon stand-in: Rhino.DocObjects.Custom.CustomBrepObject and CustomMeshObject, the bases of plug-in defined objects.
using Rhino.Geometry;

namespace Rhino.DocObjects.Custom
{
  public abstract partial class CustomBrepObject : BrepObject
  {
    protected CustomBrepObject()
      : base(new Brep())
    {
    }

    /// <summary>The object gets a copy of brep.</summary>
    protected CustomBrepObject(Brep brep)
      : base(brep?.DuplicateBrep())
    {
    }
  }

  public abstract partial class CustomMeshObject : MeshObject
  {
    protected CustomMeshObject()
      : base(new Mesh())
    {
    }

    /// <summary>The object gets a copy of mesh.</summary>
    protected CustomMeshObject(Mesh mesh)
      : base(mesh?.DuplicateMesh())
    {
    }
  }
}
