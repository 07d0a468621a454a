// RhinoCommon stand-in: Rhino.Geometry.Vector3d.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Vector3d : IEquatable<Vector3d>, IComparable<Vector3d>, IComparable
  {
    internal double m_x, m_y, m_z;

    public Vector3d(double x, double y, double z) { m_x = x; m_y = y; m_z = z; }
    public Vector3d(Point3d point) : this(point.m_x, point.m_y, point.m_z) { }
    public Vector3d(Vector3d vector) : this(vector.m_x, vector.m_y, vector.m_z) { }
    public Vector3d(Vector3f vector) : this(vector.X, vector.Y, vector.Z) { }

    public double X { get => m_x; set => m_x = value; }
    public double Y { get => m_y; set => m_y = value; }
    public double Z { get => m_z; set => m_z = value; }

    public double this[int index]
    {
      get { switch (index) { case 0: return m_x; case 1: return m_y; case 2: return m_z; } throw new IndexOutOfRangeException(); }
      set { switch (index) { case 0: m_x = value; break; case 1: m_y = value; break; case 2: m_z = value; break; default: throw new IndexOutOfRangeException(); } }
    }

    public static Vector3d Zero => new Vector3d(0, 0, 0);
    public static Vector3d XAxis => new Vector3d(1, 0, 0);
    public static Vector3d YAxis => new Vector3d(0, 1, 0);
    public static Vector3d ZAxis => new Vector3d(0, 0, 1);
    public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public bool IsValid => RhinoMath.IsValidDouble(m_x) && RhinoMath.IsValidDouble(m_y) && RhinoMath.IsValidDouble(m_z);
    public double Length => Math.Sqrt(m_x * m_x + m_y * m_y + m_z * m_z);
    public double SquareLength => m_x * m_x + m_y * m_y + m_z * m_z;
    public bool IsZero => m_x == 0 && m_y == 0 && m_z == 0;
    public bool IsUnitVector => IsValid && Math.Abs(Length - 1.0) <= RhinoMath.SqrtEpsilon;
    public double MinimumCoordinate => Math.Min(m_x, Math.Min(m_y, m_z));
    public double MaximumCoordinate => Math.Max(m_x, Math.Max(m_y, m_z));

    public bool IsTiny(double tolerance) => Math.Abs(m_x) <= tolerance && Math.Abs(m_y) <= tolerance && Math.Abs(m_z) <= tolerance;
    public bool IsTiny() => IsTiny(RhinoMath.ZeroTolerance);

    public bool Unitize()
    {
      double len = Length;
      if (!(len > 0.0) || !IsValid)
        return false;
      m_x /= len; m_y /= len; m_z /= len;
      return true;
    }

    public bool Reverse()
    {
      m_x = -m_x; m_y = -m_y; m_z = -m_z;
      return true;
    }

    public void Transform(Transform transformation)
    {
      this = transformation * this;
    }

    public bool Rotate(double angleRadians, Vector3d rotationAxis)
    {
      if (rotationAxis.IsZero)
        return false;
      Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, Point3d.Origin));
      return true;
    }

    /// <summary>Sets this vector to one perpendicular to other (not unitized).</summary>
    public bool PerpendicularTo(Vector3d other)
    {
      double ax = Math.Abs(other.m_x), ay = Math.Abs(other.m_y), az = Math.Abs(other.m_z);
      if (ax == 0 && ay == 0 && az == 0)
        return false;
      // swap the two largest components, negate one, zero the smallest
      if (ax <= ay && ax <= az)
        this = new Vector3d(0, -other.m_z, other.m_y);
      else if (ay <= ax && ay <= az)
        this = new Vector3d(-other.m_z, 0, other.m_x);
      else
        this = new Vector3d(-other.m_y, other.m_x, 0);
      return true;
    }

    public int IsParallelTo(Vector3d other) => IsParallelTo(other, RhinoMath.DefaultAngleTolerance);

    public int IsParallelTo(Vector3d other, double angleTolerance)
    {
      double l = Length * other.Length;
      if (!(l > 0.0))
        return 0;
      double cos = (this * other) / l;
      double cosTol = Math.Cos(angleTolerance);
      if (cos >= cosTol) return 1;
      if (cos <= -cosTol) return -1;
      return 0;
    }

    public bool IsPerpendicularTo(Vector3d other) => IsPerpendicularTo(other, RhinoMath.DefaultAngleTolerance);

    public bool IsPerpendicularTo(Vector3d other, double angleTolerance)
    {
      double l = Length * other.Length;
      if (!(l > 0.0))
        return false;
      return Math.Abs((this * other) / l) <= Math.Sin(angleTolerance);
    }

    public bool EpsilonEquals(Vector3d other, double epsilon)
      => Math.Abs(m_x - other.m_x) <= epsilon && Math.Abs(m_y - other.m_y) <= epsilon && Math.Abs(m_z - other.m_z) <= epsilon;

    public static Vector3d CrossProduct(Vector3d a, Vector3d b)
      => new Vector3d(a.m_y * b.m_z - a.m_z * b.m_y, a.m_z * b.m_x - a.m_x * b.m_z, a.m_x * b.m_y - a.m_y * b.m_x);

    public static double Multiply(Vector3d a, Vector3d b) => a * b;
    public static Vector3d Multiply(Vector3d v, double t) => v * t;
    public static Vector3d Add(Vector3d a, Vector3d b) => a + b;
    public static Vector3d Subtract(Vector3d a, Vector3d b) => a - b;
    public static Vector3d Negate(Vector3d v) => -v;
    public static Vector3d Divide(Vector3d v, double t) => v / t;

    /// <summary>Angle in [0, pi] between two vectors; RhinoMath.UnsetValue for a zero vector.</summary>
    public static double VectorAngle(Vector3d a, Vector3d b)
    {
      if (!a.Unitize() || !b.Unitize())
        return RhinoMath.UnsetValue;
      double d = a * b;
      if (d > 1.0) d = 1.0;
      if (d < -1.0) d = -1.0;
      return Math.Acos(d);
    }

    /// <summary>Angle in [0, 2pi) from a to b measured counter-clockwise about the plane's normal.</summary>
    public static double VectorAngle(Vector3d a, Vector3d b, Plane plane)
    {
      double ax = a * plane.XAxis, ay = a * plane.YAxis;
      double bx = b * plane.XAxis, by = b * plane.YAxis;
      if ((ax == 0 && ay == 0) || (bx == 0 && by == 0))
        return RhinoMath.UnsetValue;
      double angle = Math.Atan2(by, bx) - Math.Atan2(ay, ax);
      if (angle < 0.0)
        angle += 2.0 * Math.PI;
      if (angle >= 2.0 * Math.PI)
        angle -= 2.0 * Math.PI;
      return angle;
    }

    public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
    public static Vector3d operator -(Vector3d v) => new Vector3d(-v.m_x, -v.m_y, -v.m_z);
    public static Vector3d operator *(Vector3d v, double t) => new Vector3d(v.m_x * t, v.m_y * t, v.m_z * t);
    public static Vector3d operator *(double t, Vector3d v) => new Vector3d(v.m_x * t, v.m_y * t, v.m_z * t);
    public static double operator *(Vector3d a, Vector3d b) => a.m_x * b.m_x + a.m_y * b.m_y + a.m_z * b.m_z;
    public static Vector3d operator /(Vector3d v, double t) => new Vector3d(v.m_x / t, v.m_y / t, v.m_z / t);
    public static bool operator ==(Vector3d a, Vector3d b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
    public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
    public static bool operator <(Vector3d a, Vector3d b) => a.CompareTo(b) < 0;
    public static bool operator >(Vector3d a, Vector3d b) => a.CompareTo(b) > 0;

    public static explicit operator Vector3d(Point3d point) => new Vector3d(point.m_x, point.m_y, point.m_z);
    public static implicit operator Vector3d(Vector3f vector) => new Vector3d(vector.X, vector.Y, vector.Z);

    public int CompareTo(Vector3d other)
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
      if (obj is Vector3d v)
        return CompareTo(v);
      throw new ArgumentException("obj is not a Vector3d");
    }

    public bool Equals(Vector3d other) => this == other;
    public override bool Equals(object obj) => obj is Vector3d v && this == v;
    public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);

    public override string ToString()
      => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", m_x, m_y, m_z);
  }
}
