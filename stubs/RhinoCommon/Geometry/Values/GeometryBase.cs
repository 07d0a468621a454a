// RhinoCommon stand-in: Rhino.Geometry.GeometryBase, the base of every geometry class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Rhino.Collections;
using Rhino.DocObjects;

namespace Rhino.Geometry
{
  [Serializable]
  public abstract partial class GeometryBase : Rhino.Runtime.CommonObject
  {
    ArchivableDictionary m_user_dictionary;
    Dictionary<string, string> m_user_strings;

    /// <summary>Subclasses override: transforms the geometry in place.</summary>
    public virtual bool Transform(Transform xform) => false;

    /// <summary>Subclasses override: the world-aligned box of the geometry.</summary>
    public virtual BoundingBox GetBoundingBox(bool accurate)
    {
      // The base stub gives an empty box for any geometry class that does not override this
      // method, whereas RhinoCommon returns the box of the actual geometry for every geometry
      // type.
      return BoundingBox.Empty;
    }

    /// <summary>Points on the geometry that the plane/transform bounding boxes are made from.
    /// Subclasses override; the base gives the corners of GetBoundingBox(true).</summary>
    internal virtual IEnumerable<Point3d> SamplePoints()
    {
      var bbox = GetBoundingBox(true);
      return bbox.IsValid ? bbox.GetCorners() : new Point3d[0];
    }

    /// <summary>
    /// The box is built from SamplePoints() mapped through xform. By default those are the corners
    /// of the world box, so the result can be larger than RhinoCommon's tight box of the
    /// transformed geometry, for example under a rotation.
    /// </summary>
    public BoundingBox GetBoundingBox(Transform xform)
    {
      var bbox = BoundingBox.Empty;
      foreach (var p in SamplePoints())
      {
        var q = p;
        q.Transform(xform);
        bbox.Union(q);
      }
      return bbox;
    }

    public BoundingBox GetBoundingBox(Plane plane)
    {
      var bbox = BoundingBox.Empty;
      foreach (var p in SamplePoints())
      {
        plane.RemapToPlaneSpace(p, out var q);
        bbox.Union(q);
      }
      return bbox;
    }

    public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
    {
      var bbox = GetBoundingBox(plane);
      worldBox = bbox.IsValid ? new Box(plane, bbox) : Box.Unset;
      return bbox;
    }

    /// <summary>A deep copy; subclasses may override.</summary>
    public virtual GeometryBase Duplicate()
    {
      var bf = new BinaryFormatter();
      using (var ms = new MemoryStream())
      {
        bf.Serialize(ms, this);
        ms.Position = 0;
        return (GeometryBase)bf.Deserialize(ms);
      }
    }

    /// <summary>A member-wise copy with its own user strings and dictionary; subclasses copy their lists after it.</summary>
    internal GeometryBase CopyMembers()
    {
      var g = (GeometryBase)MemberwiseClone();
      g.m_user_dictionary = m_user_dictionary?.Clone();
      g.m_user_strings = m_user_strings == null ? null : new Dictionary<string, string>(m_user_strings);
      return g;
    }

    public bool Translate(Vector3d translationVector) => Transform(Geometry.Transform.Translation(translationVector));

    public bool Translate(double x, double y, double z) => Transform(Geometry.Transform.Translation(x, y, z));

    public bool Rotate(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
      => Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, rotationCenter));

    public bool Scale(double scaleFactor) => Transform(Geometry.Transform.Scale(Point3d.Origin, scaleFactor));

    public ArchivableDictionary UserDictionary => m_user_dictionary ?? (m_user_dictionary = new ArchivableDictionary());

    public bool SetUserString(string key, string value)
    {
      if (key == null)
        return false;
      if (m_user_strings == null)
        m_user_strings = new Dictionary<string, string>();
      if (value == null)
        m_user_strings.Remove(key);
      else
        m_user_strings[key] = value;
      return true;
    }

    public string GetUserString(string key)
    {
      if (key != null && m_user_strings != null && m_user_strings.TryGetValue(key, out var s))
        return s;
      return null;
    }

    public int UserStringCount => m_user_strings?.Count ?? 0;

    public virtual ObjectType ObjectType
    {
      get
      {
        if (this is Curve) return ObjectType.Curve;
        if (this is Brep) return ObjectType.Brep;
        if (this is Mesh) return ObjectType.Mesh;
        if (this is Extrusion) return ObjectType.Extrusion;
        if (this is Surface) return ObjectType.Surface;
        if (this is TextDot) return ObjectType.TextDot;
        // Points, point clouds and any other geometry not tested above get default(ObjectType)
        // here, whereas RhinoCommon reports each geometry's own type, such as ObjectType.Point for
        // a point.
        return default(ObjectType);
      }
    }
  }
}
