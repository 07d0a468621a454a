// RhinoCommon stand-in: Rhino.DocObjects.Tables.ObjectTable, the objects of a document (add, find, replace, delete, select, transform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
  /// <summary>Enumerates, in the order they were added, the normal objects (not the hidden ones).</summary>
  public partial class ObjectTable : IEnumerable<RhinoObject>
  {
    readonly RhinoDoc m_doc;
    readonly List<RhinoObject> m_objects = new List<RhinoObject>();

    internal ObjectTable(RhinoDoc doc)
    {
      m_doc = doc;
    }

    #region add
    /// <summary>Puts obj in the document with a copy of attributes and a new id; with null attributes a custom object
    /// keeps its own, others get the current layer's defaults.</summary>
    Guid AddObject(RhinoObject obj, ObjectAttributes attributes)
    {
      if (obj == null || obj.Geometry == null || obj.Document != null)
        return Guid.Empty;
      if (attributes != null)
        obj.Attributes = attributes;
      else if (!(obj is CustomBrepObject || obj is CustomMeshObject))
        obj.Attributes = new ObjectAttributes { LayerIndex = m_doc.Layers.CurrentLayerIndex };
      obj.Id = Guid.NewGuid();
      obj.Document = m_doc;
      m_objects.Add(obj);
      return obj.Id;
    }

    /// <summary>Adds a copy of geometry.</summary>
    public Guid Add(GeometryBase geometry) => Add(geometry, null);

    /// <summary>Adds a copy of geometry with a copy of attributes.</summary>
    public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
    {
      if (geometry == null)
        return Guid.Empty;
      return AddObject(NewObject(geometry), attributes);
    }

    /// <summary>A new document object holding a copy of geometry.</summary>
    static RhinoObject NewObject(GeometryBase geometry)
    {
      var copy = geometry.Duplicate();
      if (copy is Brep brep)
        return new BrepObject(brep);
      if (copy is Mesh mesh)
        return new MeshObject(mesh);
      return new RhinoObject(copy);
    }

    public Guid AddBrep(Brep brep) => Add(brep, null);
    public Guid AddMesh(Mesh mesh) => Add(mesh, null);
    public Guid AddCurve(Curve curve) => Add(curve, null);
    public Guid AddLine(Line line) => AddLine(line, null);
    public Guid AddLine(Line line, ObjectAttributes attributes) => Add(new LineCurve(line), attributes);

    /// <summary>Adds the custom object itself (it keeps its own geometry and attributes).</summary>
    public Guid AddRhinoObject(CustomBrepObject brepObject) => AddObject(brepObject, null);
    public Guid AddRhinoObject(CustomMeshObject meshObject) => AddObject(meshObject, null);
    #endregion

    #region find
    /// <summary>The object with this id, hidden or not; null when there is none.</summary>
    public RhinoObject Find(Guid objectId)
    {
      if (objectId == Guid.Empty)
        return null;
      return m_objects.FirstOrDefault(o => o.Id == objectId);
    }

    public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings)
    {
      if (settings == null)
        settings = new ObjectEnumeratorSettings();
      return m_objects.Where(settings.Accepts).ToList();
    }

    public RhinoObject[] FindByObjectType(ObjectType typeFilter)
    {
      return GetObjectList(new ObjectEnumeratorSettings { ObjectTypeFilter = typeFilter }).ToArray();
    }

    public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
    {
      return GetObjectList(new ObjectEnumeratorSettings { SelectedObjectsFilter = true });
    }

    public IEnumerator<RhinoObject> GetEnumerator() => GetObjectList(null).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    #endregion

    #region change
    /// <summary>Gives newObject oldObject's id, raises RhinoDoc.ReplaceRhinoObject, then puts newObject in oldObject's place;
    /// oldObject gets OnDeleteFromDocument.</summary>
    bool ReplaceObject(RhinoObject oldObject, RhinoObject newObject)
    {
      if (!m_objects.Contains(oldObject) || newObject == null || newObject.Geometry == null || newObject.Document != null)
        return false;
      newObject.Id = oldObject.Id;
      m_doc.RaiseReplaceRhinoObject(oldObject, newObject);
      int index = m_objects.IndexOf(oldObject);
      if (index < 0)
        return false;
      newObject.Document = m_doc;
      m_objects[index] = newObject;
      oldObject.Select(false);
      oldObject.DeleteFromDocument(m_doc);
      return true;
    }

    public bool Replace(ObjRef objref, RhinoObject newObject)
    {
      if (objref == null)
        return false;
      var old = Find(objref.ObjectId);
      return old != null && ReplaceObject(old, newObject);
    }

    /// <summary>Replaces the object by one holding a copy of geometry (same id and attributes).</summary>
    bool ReplaceGeometry(Guid objectId, GeometryBase geometry)
    {
      var old = Find(objectId);
      if (old == null || geometry == null)
        return false;
      var obj = NewObject(geometry);
      obj.Attributes = old.Attributes;
      return ReplaceObject(old, obj);
    }

    public bool Replace(ObjRef objref, Curve curve) => objref != null && ReplaceGeometry(objref.ObjectId, curve);
    public bool Replace(ObjRef objref, Mesh mesh) => objref != null && ReplaceGeometry(objref.ObjectId, mesh);
    public bool Replace(Guid objectId, Curve curve) => ReplaceGeometry(objectId, curve);
    public bool Replace(Guid objectId, Mesh mesh) => ReplaceGeometry(objectId, mesh);

    public bool ModifyAttributes(Guid objectId, ObjectAttributes newAttributes, bool quiet)
    {
      var obj = Find(objectId);
      if (obj == null || newAttributes == null)
        return false;
      obj.Attributes = newAttributes;
      return true;
    }

    /// <summary>Copies the object (OnDuplicate), transforms the copy's geometry (OnTransform) and puts the copy
    /// in the original's place (same id) or, with deleteOriginal false, adds it with a new id.</summary>
    public Guid Transform(Guid objectId, Transform xform, bool deleteOriginal)
    {
      var obj = Find(objectId);
      if (obj == null)
        return Guid.Empty;
      var copy = obj.DuplicateObject();
      if (!copy.TransformObject(xform))
        return Guid.Empty;
      if (deleteOriginal)
        return ReplaceObject(obj, copy) ? copy.Id : Guid.Empty;
      return AddObject(copy, copy.Attributes);
    }

    /// <summary>Adds a copy of the object (OnDuplicate is called on the copy); returns the copy's id.</summary>
    public Guid Duplicate(Guid objectId)
    {
      var obj = Find(objectId);
      return obj == null ? Guid.Empty : AddObject(obj.DuplicateObject(), obj.Attributes);
    }

    public bool Delete(Guid objectId, bool quiet)
    {
      var obj = Find(objectId);
      if (obj == null)
        return false;
      m_objects.Remove(obj);
      obj.Select(false);
      obj.DeleteFromDocument(m_doc);
      return true;
    }
    #endregion

    #region select and show
    public bool Select(Guid objectId)
    {
      var obj = Find(objectId);
      return obj != null && obj.Select(true) > 0;
    }

    /// <summary>Returns the number of objects that were deselected.</summary>
    public int UnselectAll()
    {
      int count = 0;
      foreach (var obj in m_objects)
      {
        if (obj.IsSelected(false) > 0)
        {
          obj.Select(false);
          count++;
        }
      }
      return count;
    }

    public bool Hide(Guid objectId, bool ignoreLayerMode)
    {
      var obj = Find(objectId);
      if (obj == null)
        return false;
      obj.Select(false);
      obj.Attributes.Mode = ObjectMode.Hidden;
      return true;
    }

    public bool Show(Guid objectId, bool ignoreLayerMode)
    {
      var obj = Find(objectId);
      if (obj == null)
        return false;
      obj.Attributes.Mode = ObjectMode.Normal;
      return true;
    }
    #endregion
  }
}
