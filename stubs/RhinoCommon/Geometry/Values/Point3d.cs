// RhinoCommon stand-in: Rhino.Geometry.Point3d.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Point3d : IEquatable<Point3d>, IComparable<Point3d>, IComparable
  {
    internal double m_x, m_y, m_z;

    public Point3d(double x, double y, double z) { m_x = x; m_y = y; m_z = z; }
    public Point3d(Point3d point) : this(point.m_x, point.m_y, point.m_z) { }
    public Point3d(Point3f point) : this(point.X, point.Y, point.Z) { }
    public Point3d(Vector3d vector) : this(vector.m_x, vector.m_y, vector.m_z) { }
    public Point3d(Point4d point)
    {
      double w = (point.W != 1.0 && point.W != 0.0) ? 1.0 / point.W : 1.0;
      m_x = point.X * w; m_y = point.Y * w; m_z = point.Z * w;
    }

    public double X { get => m_x; set => m_x = value; }
    public double Y { get => m_y; set => m_y = value; }
    public double Z { get => m_z; set => m_z = value; }

    public double this[int index]
    {
      get { switch (index) { case 0: return m_x; case 1: return m_y; case 2: return m_z; } throw new IndexOutOfRangeException(); }
      set { switch (index) { case 0: m_x = value; break; case 1: m_y = value; break; case 2: m_z = value; break; default: throw new IndexOutOfRangeException(); } }
    }

    public static Point3d Origin => new Point3d(0, 0, 0);
    public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public bool IsValid => RhinoMath.IsValidDouble(m_x) && RhinoMath.IsValidDouble(m_y) && RhinoMath.IsValidDouble(m_z);

    public double MinimumCoordinate => Math.Min(m_x, Math.Min(m_y, m_z));
    public double MaximumCoordinate => Math.Max(m_x, Math.Max(m_y, m_z));

    public double DistanceTo(Point3d other)
    {
      if (!IsValid || !other.IsValid)
        return 0.0;
      double dx = other.m_x - m_x, dy = other.m_y - m_y, dz = other.m_z - m_z;
      return Math.Sqrt(dx * dx + dy * dy + dz * dz);
    }

    public double DistanceToSquared(Point3d other)
    {
      double dx = other.m_x - m_x, dy = other.m_y - m_y, dz = other.m_z - m_z;
      return dx * dx + dy * dy + dz * dz;
    }

    public void Transform(Transform xform)
    {
      this = xform * this;
    }

    public void Interpolate(Point3d pA, Point3d pB, double t)
    {
      m_x = pA.m_x + t * (pB.m_x - pA.m_x);
      m_y = pA.m_y + t * (pB.m_y - pA.m_y);
      m_z = pA.m_z + t * (pB.m_z - pA.m_z);
    }

    public bool EpsilonEquals(Point3d other, double epsilon)
      => Math.Abs(m_x - other.m_x) <= epsilon && Math.Abs(m_y - other.m_y) <= epsilon && Math.Abs(m_z - other.m_z) <= epsilon;

    public static Point3d Add(Point3d point, Vector3d vector) => point + vector;
    public static Point3d Add(Point3d point1, Point3d point2) => point1 + point2;
    public static Vector3d Subtract(Point3d point1, Point3d point2) => point1 - point2;
    public static Point3d Subtract(Point3d point, Vector3d vector) => point - vector;
    public static Point3d Multiply(Point3d point, double t) => point * t;
    public static Point3d Divide(Point3d point, double t) => point / t;

    public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
    public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.m_x + v.m_x, p.m_y + v.m_y, p.m_z + v.m_z);
    public static Point3d operator +(Vector3d v, Point3d p) => new Point3d(p.m_x + v.m_x, p.m_y + v.m_y, p.m_z + v.m_z);
    public static Point3d operator +(Point3d p, Vector3f v) => new Point3d(p.m_x + v.X, p.m_y + v.Y, p.m_z + v.Z);
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
    public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.m_x - v.m_x, p.m_y - v.m_y, p.m_z - v.m_z);
    public static Point3d operator -(Point3d p) => new Point3d(-p.m_x, -p.m_y, -p.m_z);
    public static Point3d operator *(Point3d p, double t) => new Point3d(p.m_x * t, p.m_y * t, p.m_z * t);
    public static Point3d operator *(double t, Point3d p) => new Point3d(p.m_x * t, p.m_y * t, p.m_z * t);
    public static Point3d operator /(Point3d p, double t) => new Point3d(p.m_x / t, p.m_y / t, p.m_z / t);
    public static bool operator ==(Point3d a, Point3d b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
    public static bool operator !=(Point3d a, Point3d b) => !(a == b);
    public static bool operator <(Point3d a, Point3d b) => a.CompareTo(b) < 0;
    public static bool operator >(Point3d a, Point3d b) => a.CompareTo(b) > 0;
    public static bool operator <=(Point3d a, Point3d b) => a.CompareTo(b) <= 0;
    public static bool operator >=(Point3d a, Point3d b) => a.CompareTo(b) >= 0;

    public static implicit operator Point3d(Point3f point) => new Point3d(point.X, point.Y, point.Z);
    public static explicit operator Point3d(Vector3d vector) => new Point3d(vector.m_x, vector.m_y, vector.m_z);
    public static implicit operator Point3d(Point2d point) => new Point3d(point.X, point.Y, 0);

    public int CompareTo(Point3d other)
    {
      if (m_x < other.m_x) return -1;
      if (m_x > other.m_x) return 1;
      if (m_y < other.m_y) return -1;
      if (m_y > other.m_y) return 1;
      if (m_z < other.m_z) return -1;
      if (m_z > other.m_z) return 1;
      return 0;
    }

    int IComparable.CompareTo(object obj)
    {
      if (obj is Point3d p)
        return CompareTo(p);
      throw new ArgumentException("obj is not a Point3d");
    }

    public bool Equals(Point3d other) => this == other;
    public override bool Equals(object obj) => obj is Point3d p && this == p;
    /// <summary>
    /// The y and z hashes are multiplied by 397 and 7919 before the XOR here, unlike RhinoCommon,
    /// which XORs the three coordinate hashes unchanged; so points that differ only by swapped
    /// coordinates, such as (1,2,0) and (2,1,0), hash alike there but usually not here.
    /// </summary>
    public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);

    public override string ToString()
      => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", m_x, m_y, m_z);
  }
}
