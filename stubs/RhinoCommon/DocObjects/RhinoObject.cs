// RhinoCommon stand-in: Rhino.DocObjects.RhinoObject, BrepObject and MeshObject, the objects of a document.
using System;
using System.Collections.Generic;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
  public partial class RhinoObject : Rhino.Runtime.CommonObject
  {
    internal GeometryBase m_geometry;
    ObjectAttributes m_attributes = new ObjectAttributes();
    int m_select_state;

    internal RhinoObject() { }

    internal RhinoObject(GeometryBase geometry)
    {
      m_geometry = geometry;
    }

    /// <summary>Guid.Empty until the object is in a document.</summary>
    public Guid Id { get; internal set; }

    /// <summary>The document the object is in, or was last in; null before it is added.</summary>
    public RhinoDoc Document { get; internal set; }

    /// <summary>A copy of the document's geometry, so changing it leaves the object as it is; custom objects get their own.</summary>
    public GeometryBase Geometry => this is Custom.CustomBrepObject || this is Custom.CustomMeshObject ? m_geometry : m_geometry?.Duplicate();

    /// <summary>The object's attributes (the live ones: changes show at once). Setting stores a copy.</summary>
    public ObjectAttributes Attributes
    {
      get => m_attributes;
      set { if (value != null) m_attributes = value.Duplicate(); }
    }

    public string Name => m_attributes.Name;

    public bool IsHidden => m_attributes.Mode == ObjectMode.Hidden;

    /// <summary>From the geometry.</summary>
    public ObjectType ObjectType => m_geometry == null ? ObjectType.None : m_geometry.ObjectType;

    /// <summary>0: not selected, 2: selected (selections are persistent here).</summary>
    public int IsSelected(bool checkSubObjects) => m_select_state;

    /// <summary>Selects or deselects the object; hidden objects cannot be selected. Returns the new IsSelected state.</summary>
    public int Select(bool on)
    {
      if (on && m_attributes.Mode == ObjectMode.Hidden)
        return m_select_state = 0;
      m_select_state = on ? 2 : 0;
      return m_select_state;
    }

    /// <summary>Changes to the attributes (and a custom object's geometry) are live here; false when the object is not in a document.</summary>
    public bool CommitChanges()
    {
      return Document != null && Document.Objects.Find(Id) == this;
    }

    public virtual string ShortDescription(bool plural)
    {
      switch (ObjectType)
      {
        case ObjectType.Curve: return plural ? "curves" : "curve";
        case ObjectType.Surface: return plural ? "surfaces" : "surface";
        case ObjectType.Brep: return plural ? "polysurfaces" : "polysurface";
        case ObjectType.Mesh: return plural ? "meshes" : "mesh";
        case ObjectType.Extrusion: return plural ? "extrusions" : "extrusion";
        default: return plural ? "objects" : "object";
      }
    }

    /// <summary>Called on a new copy after its geometry and attributes were copied from source.</summary>
    protected virtual void OnDuplicate(RhinoObject source) { }

    /// <summary>Called after the object's geometry has been transformed by the document.</summary>
    protected virtual void OnTransform(Transform transform) { }

    /// <summary>Called when a view draws the object (the view draws its wires itself).</summary>
    protected virtual void OnDraw(DrawEventArgs e) { }

    /// <summary>Called when the object is deleted from or replaced in the document.</summary>
    protected virtual void OnDeleteFromDocument(RhinoDoc doc) { }

    /// <summary>Called when the object is picked; returns what was picked.</summary>
    protected virtual IEnumerable<ObjRef> OnPick(PickContext context)
    {
      return new[] { new ObjRef(this) };
    }

    // the document's calls
    internal void Draw(DrawEventArgs e) => OnDraw(e);
    internal IEnumerable<ObjRef> Pick(PickContext context) => OnPick(context);
    internal void DeleteFromDocument(RhinoDoc doc) => OnDeleteFromDocument(doc);

    /// <summary>A new object of the same class with copies of the geometry and attributes; OnDuplicate is called on it.</summary>
    internal RhinoObject DuplicateObject()
    {
      var copy = (RhinoObject)Activator.CreateInstance(GetType(), true);
      copy.m_geometry = m_geometry?.Duplicate();
      copy.m_attributes = m_attributes.Duplicate();
      copy.OnDuplicate(this);
      return copy;
    }

    /// <summary>Transforms the geometry and calls OnTransform.</summary>
    internal bool TransformObject(Transform xform)
    {
      if (m_geometry == null || !m_geometry.Transform(xform))
        return false;
      OnTransform(xform);
      return true;
    }
  }

  public partial class BrepObject : RhinoObject
  {
    internal BrepObject() { }

    internal BrepObject(Brep brep)
      : base(brep)
    {
    }

    public Brep BrepGeometry => m_geometry as Brep;

    public Brep DuplicateBrepGeometry() => BrepGeometry?.DuplicateBrep();
  }

  public partial class MeshObject : RhinoObject
  {
    internal MeshObject() { }

    internal MeshObject(Mesh mesh)
      : base(mesh)
    {
    }

    public Mesh MeshGeometry => m_geometry as Mesh;

    /// <summary>For custom mesh objects: sets a copy of mesh as the object's geometry; returns the old mesh.</summary>
    protected Mesh SetMesh(Mesh mesh)
    {
      var old = MeshGeometry;
      m_geometry = mesh?.DuplicateMesh();
      return old;
    }
  }
}
