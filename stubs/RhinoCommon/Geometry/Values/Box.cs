// RhinoCommon stand-in: Rhino.Geometry.Box, an oriented box (plane + intervals).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Box : IEquatable<Box>
  {
    Plane m_plane;
    Interval m_dx, m_dy, m_dz;

    public Box(BoundingBox bbox) : this(Plane.WorldXY, bbox) { }

    public Box(Plane basePlane, BoundingBox bbox)
    {
      m_plane = basePlane;
      m_dx = new Interval(bbox.Min.X, bbox.Max.X);
      m_dy = new Interval(bbox.Min.Y, bbox.Max.Y);
      m_dz = new Interval(bbox.Min.Z, bbox.Max.Z);
    }

    public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
    {
      m_plane = basePlane;
      m_dx = xSize;
      m_dy = ySize;
      m_dz = zSize;
    }

    public Box(Plane basePlane, IEnumerable<Point3d> points)
    {
      var bbox = BoundingBox.Empty;
      foreach (var p in points)
      {
        basePlane.RemapToPlaneSpace(p, out var q);
        bbox.Union(q);
      }
      this = new Box(basePlane, bbox);
    }

    public Box(Box other) { this = other; }

    public static Box Empty => new Box(Plane.WorldXY, new Interval(0, 0), new Interval(0, 0), new Interval(0, 0));
    public static Box Unset => new Box(Plane.Unset, Interval.Unset, Interval.Unset, Interval.Unset);

    public Plane Plane { get => m_plane; set => m_plane = value; }
    public Interval X { get => m_dx; set => m_dx = value; }
    public Interval Y { get => m_dy; set => m_dy = value; }
    public Interval Z { get => m_dz; set => m_dz = value; }
    public Point3d Center => PointAt(0.5, 0.5, 0.5);
    public double Volume => Math.Abs(m_dx.Length * m_dy.Length * m_dz.Length);
    public double Area => 2.0 * (Math.Abs(m_dx.Length * m_dy.Length) + Math.Abs(m_dy.Length * m_dz.Length) + Math.Abs(m_dz.Length * m_dx.Length));
    public bool IsValid => m_plane.IsValid && m_dx.IsValid && m_dy.IsValid && m_dz.IsValid && m_dx.T0 <= m_dx.T1 && m_dy.T0 <= m_dy.T1 && m_dz.T0 <= m_dz.T1;

    public BoundingBox BoundingBox => new BoundingBox(GetCorners());

    /// <summary>The point at normalized parameters along the box's X, Y and Z sizes.</summary>
    public Point3d PointAt(double x, double y, double z)
      => m_plane.PointAt(m_dx.ParameterAt(x), m_dy.ParameterAt(y), m_dz.ParameterAt(z));

    /// <summary>Bottom corners counter-clockwise from (X.T0, Y.T0, Z.T0), then the top ones.</summary>
    public Point3d[] GetCorners()
    {
      return new[]
      {
        PointAt(0, 0, 0), PointAt(1, 0, 0), PointAt(1, 1, 0), PointAt(0, 1, 0),
        PointAt(0, 0, 1), PointAt(1, 0, 1), PointAt(1, 1, 1), PointAt(0, 1, 1)
      };
    }

    public Point3d ClosestPoint(Point3d point)
    {
      m_plane.RemapToPlaneSpace(point, out var q);
      return m_plane.PointAt(RhinoMath.Clamp(q.X, m_dx.Min, m_dx.Max), RhinoMath.Clamp(q.Y, m_dy.Min, m_dy.Max), RhinoMath.Clamp(q.Z, m_dz.Min, m_dz.Max));
    }

    public bool Contains(Point3d point)
    {
      m_plane.RemapToPlaneSpace(point, out var q);
      return m_dx.IncludesParameter(q.X) && m_dy.IncludesParameter(q.Y) && m_dz.IncludesParameter(q.Z);
    }

    /// <summary>Moves the plane; the sizes follow the lengths of the transformed axes.</summary>
    public bool Transform(Transform xform)
    {
      var o = m_plane.Origin;
      var tx = xform * (o + m_plane.XAxis) - xform * o;
      var ty = xform * (o + m_plane.YAxis) - xform * o;
      var tz = xform * (o + m_plane.ZAxis) - xform * o;
      var plane = m_plane;
      if (!plane.Transform(xform))
        return false;
      m_dx = new Interval(m_dx.T0 * tx.Length, m_dx.T1 * tx.Length);
      m_dy = new Interval(m_dy.T0 * ty.Length, m_dy.T1 * ty.Length);
      m_dz = tz * plane.ZAxis >= 0.0
        ? new Interval(m_dz.T0 * tz.Length, m_dz.T1 * tz.Length)
        : new Interval(-m_dz.T1 * tz.Length, -m_dz.T0 * tz.Length);
      m_plane = plane;
      return true;
    }

    public bool Equals(Box other) => m_plane == other.m_plane && m_dx == other.m_dx && m_dy == other.m_dy && m_dz == other.m_dz;
    public override bool Equals(object obj) => obj is Box b && Equals(b);
    public override int GetHashCode() => m_plane.GetHashCode() ^ m_dx.GetHashCode() ^ (m_dy.GetHashCode() * 397) ^ (m_dz.GetHashCode() * 7919);
  }
}
