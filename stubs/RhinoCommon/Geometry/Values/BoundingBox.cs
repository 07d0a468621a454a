// RhinoCommon stand-in: Rhino.Geometry.BoundingBox, a world-aligned box.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct BoundingBox : IEquatable<BoundingBox>
  {
    Point3d m_min, m_max;

    public BoundingBox(Point3d min, Point3d max) { m_min = min; m_max = max; }

    public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
      : this(new Point3d(minX, minY, minZ), new Point3d(maxX, maxY, maxZ)) { }

    public BoundingBox(IEnumerable<Point3d> points)
    {
      this = Empty;
      if (points != null)
        foreach (var p in points)
          Union(p);
    }

    public BoundingBox(IEnumerable<Point3d> points, Transform xform)
    {
      this = Empty;
      if (points != null)
        foreach (var p in points)
          Union(xform * p);
    }

    public Point3d Min { get => m_min; set => m_min = value; }
    public Point3d Max { get => m_max; set => m_max = value; }

    /// <summary>An invalid box (Min above Max) that any Union replaces.</summary>
    public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
    public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);

    public bool IsValid
      => m_min.IsValid && m_max.IsValid && m_min.X <= m_max.X && m_min.Y <= m_max.Y && m_min.Z <= m_max.Z;

    public Point3d Center => 0.5 * (m_min + m_max);
    public Vector3d Diagonal => m_max - m_min;

    public double Volume
    {
      get
      {
        var d = Diagonal;
        return IsValid ? d.X * d.Y * d.Z : 0.0;
      }
    }

    public double Area
    {
      get
      {
        var d = Diagonal;
        return IsValid ? 2.0 * (d.X * d.Y + d.Y * d.Z + d.Z * d.X) : 0.0;
      }
    }

    /// <summary>The corner at min (false) or max (true) in each direction.</summary>
    public Point3d Corner(bool minX, bool minY, bool minZ)
      => new Point3d(minX ? m_min.X : m_max.X, minY ? m_min.Y : m_max.Y, minZ ? m_min.Z : m_max.Z);

    /// <summary>Bottom corners counter-clockwise from Min, then the top ones above them.</summary>
    public Point3d[] GetCorners()
    {
      if (!IsValid)
        return null;
      double x0 = m_min.X, y0 = m_min.Y, z0 = m_min.Z, x1 = m_max.X, y1 = m_max.Y, z1 = m_max.Z;
      return new[]
      {
        new Point3d(x0, y0, z0), new Point3d(x1, y0, z0), new Point3d(x1, y1, z0), new Point3d(x0, y1, z0),
        new Point3d(x0, y0, z1), new Point3d(x1, y0, z1), new Point3d(x1, y1, z1), new Point3d(x0, y1, z1)
      };
    }

    public Line[] GetEdges()
    {
      var c = GetCorners();
      if (c == null)
        return null;
      return new[]
      {
        new Line(c[0], c[1]), new Line(c[1], c[2]), new Line(c[2], c[3]), new Line(c[3], c[0]),
        new Line(c[4], c[5]), new Line(c[5], c[6]), new Line(c[6], c[7]), new Line(c[7], c[4]),
        new Line(c[0], c[4]), new Line(c[1], c[5]), new Line(c[2], c[6]), new Line(c[3], c[7])
      };
    }

    public Point3d PointAt(double tx, double ty, double tz)
      => new Point3d(m_min.X + tx * (m_max.X - m_min.X), m_min.Y + ty * (m_max.Y - m_min.Y), m_min.Z + tz * (m_max.Z - m_min.Z));

    public Point3d ClosestPoint(Point3d point)
      => new Point3d(RhinoMath.Clamp(point.X, m_min.X, m_max.X), RhinoMath.Clamp(point.Y, m_min.Y, m_max.Y), RhinoMath.Clamp(point.Z, m_min.Z, m_max.Z));

    public bool Contains(Point3d point) => Contains(point, false);

    public bool Contains(Point3d point, bool strict)
    {
      if (!IsValid || !point.IsValid)
        return false;
      if (strict)
        return m_min.X < point.X && point.X < m_max.X && m_min.Y < point.Y && point.Y < m_max.Y && m_min.Z < point.Z && point.Z < m_max.Z;
      return m_min.X <= point.X && point.X <= m_max.X && m_min.Y <= point.Y && point.Y <= m_max.Y && m_min.Z <= point.Z && point.Z <= m_max.Z;
    }

    public bool Contains(BoundingBox box) => Contains(box, false);

    public bool Contains(BoundingBox box, bool strict) => box.IsValid && Contains(box.m_min, strict) && Contains(box.m_max, strict);

    public void Inflate(double amount) => Inflate(amount, amount, amount);

    public void Inflate(double xAmount, double yAmount, double zAmount)
    {
      if (!IsValid)
        return;
      m_min = new Point3d(m_min.X - xAmount, m_min.Y - yAmount, m_min.Z - zAmount);
      m_max = new Point3d(m_max.X + xAmount, m_max.Y + yAmount, m_max.Z + zAmount);
    }

    public void Union(BoundingBox other)
    {
      if (!other.IsValid)
        return;
      if (!IsValid)
      {
        this = other;
        return;
      }
      m_min = new Point3d(Math.Min(m_min.X, other.m_min.X), Math.Min(m_min.Y, other.m_min.Y), Math.Min(m_min.Z, other.m_min.Z));
      m_max = new Point3d(Math.Max(m_max.X, other.m_max.X), Math.Max(m_max.Y, other.m_max.Y), Math.Max(m_max.Z, other.m_max.Z));
    }

    public void Union(Point3d point)
    {
      if (point.IsValid)
        Union(new BoundingBox(point, point));
    }

    public static BoundingBox Union(BoundingBox a, BoundingBox b)
    {
      a.Union(b);
      return a;
    }

    public static BoundingBox Union(BoundingBox box, Point3d point)
    {
      box.Union(point);
      return box;
    }

    public static BoundingBox Intersection(BoundingBox a, BoundingBox b)
    {
      if (!a.IsValid || !b.IsValid)
        return Empty;
      var r = new BoundingBox(
        new Point3d(Math.Max(a.m_min.X, b.m_min.X), Math.Max(a.m_min.Y, b.m_min.Y), Math.Max(a.m_min.Z, b.m_min.Z)),
        new Point3d(Math.Min(a.m_max.X, b.m_max.X), Math.Min(a.m_max.Y, b.m_max.Y), Math.Min(a.m_max.Z, b.m_max.Z)));
      return r.IsValid ? r : Empty;
    }

    /// <summary>Becomes the box around the transformed corners.</summary>
    public bool Transform(Transform xform)
    {
      var corners = GetCorners();
      if (corners == null)
        return false;
      this = new BoundingBox(corners, xform);
      return IsValid;
    }

    public void MakeValid()
    {
      var a = m_min;
      var b = m_max;
      m_min = new Point3d(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
      m_max = new Point3d(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
    }

    public static bool operator ==(BoundingBox a, BoundingBox b) => a.m_min == b.m_min && a.m_max == b.m_max;
    public static bool operator !=(BoundingBox a, BoundingBox b) => !(a == b);

    public bool Equals(BoundingBox other) => this == other;
    public override bool Equals(object obj) => obj is BoundingBox b && this == b;
    public override int GetHashCode() => m_min.GetHashCode() ^ (m_max.GetHashCode() * 397);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} - {1}", m_min, m_max);
  }
}
