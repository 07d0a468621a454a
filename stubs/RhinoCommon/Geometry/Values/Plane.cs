// RhinoCommon stand-in: Rhino.Geometry.Plane, an origin with orthonormal X, Y and Z axes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Plane : IEquatable<Plane>
  {
    internal Point3d m_origin;
    internal Vector3d m_xaxis, m_yaxis, m_zaxis;

    public Plane(Plane other)
    {
      this = other;
    }

    /// <summary>A plane through origin with the given normal; the X axis is chosen perpendicular to it.</summary>
    public Plane(Point3d origin, Vector3d normal)
    {
      var z = normal;
      z.Unitize();
      Vector3d x;
      if (Math.Abs(z.Y) < 0.9)
        x = Vector3d.CrossProduct(Vector3d.YAxis, z);
      else
        x = Vector3d.CrossProduct(z, Vector3d.ZAxis);
      x.Unitize();
      m_origin = origin;
      m_zaxis = z;
      m_xaxis = x;
      m_yaxis = Vector3d.CrossProduct(z, x);
      m_yaxis.Unitize();
    }

    /// <summary>A plane through origin whose X axis is along xDirection and whose Y axis is in the span of both directions.</summary>
    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      m_origin = origin;
      m_xaxis = xDirection;
      m_xaxis.Unitize();
      m_zaxis = Vector3d.CrossProduct(m_xaxis, yDirection);
      m_zaxis.Unitize();
      m_yaxis = Vector3d.CrossProduct(m_zaxis, m_xaxis);
      m_yaxis.Unitize();
    }

    public Plane(Point3d origin, Point3d xPoint, Point3d yPoint)
      : this(origin, xPoint - origin, yPoint - origin)
    {
    }

    /// <summary>The plane a*x + b*y + c*z + d = 0.</summary>
    public Plane(double a, double b, double c, double d)
      : this(Point3d.Origin - new Vector3d(a, b, c) * (d / (a * a + b * b + c * c)), new Vector3d(a, b, c))
    {
    }

    public Point3d Origin { get => m_origin; set => m_origin = value; }
    public double OriginX { get => m_origin.X; set => m_origin.X = value; }
    public double OriginY { get => m_origin.Y; set => m_origin.Y = value; }
    public double OriginZ { get => m_origin.Z; set => m_origin.Z = value; }
    public Vector3d XAxis { get => m_xaxis; set => m_xaxis = value; }
    public Vector3d YAxis { get => m_yaxis; set => m_yaxis = value; }
    public Vector3d ZAxis { get => m_zaxis; set => m_zaxis = value; }
    public Vector3d Normal => m_zaxis;

    public static Plane WorldXY => new Plane { m_origin = Point3d.Origin, m_xaxis = Vector3d.XAxis, m_yaxis = Vector3d.YAxis, m_zaxis = Vector3d.ZAxis };
    public static Plane WorldYZ => new Plane { m_origin = Point3d.Origin, m_xaxis = Vector3d.YAxis, m_yaxis = Vector3d.ZAxis, m_zaxis = Vector3d.XAxis };
    public static Plane WorldZX => new Plane { m_origin = Point3d.Origin, m_xaxis = Vector3d.ZAxis, m_yaxis = Vector3d.XAxis, m_zaxis = Vector3d.YAxis };
    public static Plane Unset => new Plane { m_origin = Point3d.Unset, m_xaxis = Vector3d.Unset, m_yaxis = Vector3d.Unset, m_zaxis = Vector3d.Unset };

    public bool IsValid
    {
      get
      {
        if (!m_origin.IsValid || !m_xaxis.IsValid || !m_yaxis.IsValid || !m_zaxis.IsValid)
          return false;
        const double tol = 1.0e-6;
        if (Math.Abs(m_xaxis.Length - 1) > tol || Math.Abs(m_yaxis.Length - 1) > tol || Math.Abs(m_zaxis.Length - 1) > tol)
          return false;
        if (Math.Abs(m_xaxis * m_yaxis) > tol || Math.Abs(m_yaxis * m_zaxis) > tol || Math.Abs(m_zaxis * m_xaxis) > tol)
          return false;
        return (Vector3d.CrossProduct(m_xaxis, m_yaxis) - m_zaxis).Length <= 1.0e-5;
      }
    }

    public Point3d PointAt(double u, double v) => m_origin + u * m_xaxis + v * m_yaxis;

    public Point3d PointAt(double u, double v, double w) => m_origin + u * m_xaxis + v * m_yaxis + w * m_zaxis;

    public bool ClosestParameter(Point3d testPoint, out double s, out double t)
    {
      var d = testPoint - m_origin;
      s = d * m_xaxis;
      t = d * m_yaxis;
      return true;
    }

    public Point3d ClosestPoint(Point3d testPoint)
    {
      ClosestParameter(testPoint, out var s, out var t);
      return PointAt(s, t);
    }

    /// <summary>Signed distance from the plane (positive on the normal's side).</summary>
    public double DistanceTo(Point3d testPoint) => (testPoint - m_origin) * m_zaxis;

    /// <summary>The point's coordinates in the plane's frame.</summary>
    public bool RemapToPlaneSpace(Point3d ptSample, out Point3d ptPlane)
    {
      var d = ptSample - m_origin;
      ptPlane = new Point3d(d * m_xaxis, d * m_yaxis, d * m_zaxis);
      return true;
    }

    public bool Flip()
    {
      var x = m_xaxis;
      m_xaxis = m_yaxis;
      m_yaxis = x;
      m_zaxis = -m_zaxis;
      return true;
    }

    public bool Translate(Vector3d delta)
    {
      if (!delta.IsValid)
        return false;
      m_origin = m_origin + delta;
      return true;
    }

    public bool Rotate(double angle, Vector3d axis) => Rotate(angle, axis, m_origin);

    public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation)
    {
      if (axis.IsZero)
        return false;
      return Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));
    }

    public bool Rotate(double sinAngle, double cosAngle, Vector3d axis)
    {
      if (axis.IsZero)
        return false;
      return Transform(Geometry.Transform.Rotation(sinAngle, cosAngle, axis, m_origin));
    }

    /// <summary>Transforms the origin and the X and Y axes; the frame is made orthonormal again.</summary>
    public bool Transform(Transform xform)
    {
      if (!xform.IsValid)
        return false;
      var o = xform * m_origin;
      var x = xform * (m_origin + m_xaxis) - o;
      var y = xform * (m_origin + m_yaxis) - o;
      if (x.IsTiny() || y.IsTiny() || Vector3d.CrossProduct(x, y).IsTiny())
        return false;
      this = new Plane(o, x, y);
      return true;
    }

    public bool EpsilonEquals(Plane other, double epsilon)
      => m_origin.EpsilonEquals(other.m_origin, epsilon) && m_xaxis.EpsilonEquals(other.m_xaxis, epsilon) &&
         m_yaxis.EpsilonEquals(other.m_yaxis, epsilon) && m_zaxis.EpsilonEquals(other.m_zaxis, epsilon);

    public Plane Clone() => this;

    public static bool operator ==(Plane a, Plane b)
      => a.m_origin == b.m_origin && a.m_xaxis == b.m_xaxis && a.m_yaxis == b.m_yaxis && a.m_zaxis == b.m_zaxis;

    public static bool operator !=(Plane a, Plane b) => !(a == b);

    public bool Equals(Plane other) => this == other;
    public override bool Equals(object obj) => obj is Plane p && this == p;
    public override int GetHashCode() => m_origin.GetHashCode() ^ (m_xaxis.GetHashCode() * 397) ^ (m_yaxis.GetHashCode() * 7919);

    public override string ToString()
      => string.Format(CultureInfo.InvariantCulture, "Origin={0} XAxis={1}, YAxis={2}, ZAxis={3}", m_origin, m_xaxis, m_yaxis, m_zaxis);
  }
}
