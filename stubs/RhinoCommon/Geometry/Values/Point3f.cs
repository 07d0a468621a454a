// RhinoCommon stand-in: Rhino.Geometry.Point3f and Vector3f (single precision).
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Point3f : IEquatable<Point3f>
  {
    float m_x, m_y, m_z;

    public Point3f(float x, float y, float z) { m_x = x; m_y = y; m_z = z; }

    public float X { get => m_x; set => m_x = value; }
    public float Y { get => m_y; set => m_y = value; }
    public float Z { get => m_z; set => m_z = value; }

    public static Point3f Origin => new Point3f(0, 0, 0);
    public static Point3f Unset => new Point3f(RhinoMath.UnsetSingle, RhinoMath.UnsetSingle, RhinoMath.UnsetSingle);
    public bool IsValid => RhinoMath.IsValidSingle(m_x) && RhinoMath.IsValidSingle(m_y) && RhinoMath.IsValidSingle(m_z);

    public double DistanceTo(Point3f other) => ((Point3d)this).DistanceTo(other);

    public void Transform(Transform xform)
    {
      var p = xform * (Point3d)this;
      m_x = (float)p.X; m_y = (float)p.Y; m_z = (float)p.Z;
    }

    public static Point3f operator +(Point3f p, Vector3f v) => new Point3f(p.m_x + v.X, p.m_y + v.Y, p.m_z + v.Z);
    public static Vector3f operator -(Point3f a, Point3f b) => new Vector3f(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
    public static Point3f operator -(Point3f p, Vector3f v) => new Point3f(p.m_x - v.X, p.m_y - v.Y, p.m_z - v.Z);
    public static bool operator ==(Point3f a, Point3f b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
    public static bool operator !=(Point3f a, Point3f b) => !(a == b);

    public bool Equals(Point3f other) => this == other;
    public override bool Equals(object obj) => obj is Point3f p && this == p;
    public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", m_x, m_y, m_z);
  }

  [Serializable]
  public partial struct Vector3f : IEquatable<Vector3f>
  {
    float m_x, m_y, m_z;

    public Vector3f(float x, float y, float z) { m_x = x; m_y = y; m_z = z; }

    public float X { get => m_x; set => m_x = value; }
    public float Y { get => m_y; set => m_y = value; }
    public float Z { get => m_z; set => m_z = value; }

    public static Vector3f Zero => new Vector3f(0, 0, 0);
    public static Vector3f XAxis => new Vector3f(1, 0, 0);
    public static Vector3f YAxis => new Vector3f(0, 1, 0);
    public static Vector3f ZAxis => new Vector3f(0, 0, 1);
    public static Vector3f Unset => new Vector3f(RhinoMath.UnsetSingle, RhinoMath.UnsetSingle, RhinoMath.UnsetSingle);
    public bool IsValid => RhinoMath.IsValidSingle(m_x) && RhinoMath.IsValidSingle(m_y) && RhinoMath.IsValidSingle(m_z);
    public double Length => Math.Sqrt((double)m_x * m_x + (double)m_y * m_y + (double)m_z * m_z);

    public bool Unitize()
    {
      double len = Length;
      if (!(len > 0.0))
        return false;
      m_x = (float)(m_x / len); m_y = (float)(m_y / len); m_z = (float)(m_z / len);
      return true;
    }

    public bool Reverse()
    {
      m_x = -m_x; m_y = -m_y; m_z = -m_z;
      return true;
    }

    public void Transform(Transform transformation)
    {
      var v = transformation * (Vector3d)this;
      m_x = (float)v.X; m_y = (float)v.Y; m_z = (float)v.Z;
    }

    public static Vector3f operator +(Vector3f a, Vector3f b) => new Vector3f(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
    public static Vector3f operator -(Vector3f a, Vector3f b) => new Vector3f(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
    public static Vector3f operator -(Vector3f v) => new Vector3f(-v.m_x, -v.m_y, -v.m_z);
    public static Vector3f operator *(Vector3f v, float t) => new Vector3f(v.m_x * t, v.m_y * t, v.m_z * t);
    public static Vector3f operator *(float t, Vector3f v) => new Vector3f(v.m_x * t, v.m_y * t, v.m_z * t);
    public static bool operator ==(Vector3f a, Vector3f b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
    public static bool operator !=(Vector3f a, Vector3f b) => !(a == b);

    public bool Equals(Vector3f other) => this == other;
    public override bool Equals(object obj) => obj is Vector3f v && this == v;
    public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", m_x, m_y, m_z);
  }
}
