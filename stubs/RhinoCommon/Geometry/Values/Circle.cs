// RhinoCommon stand-in: Rhino.Geometry.Circle, Arc and Ellipse.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Circle : IEquatable<Circle>
  {
    Plane m_plane;
    double m_radius;

    public Circle(double radius) : this(Plane.WorldXY, radius) { }

    public Circle(Plane plane, double radius) { m_plane = plane; m_radius = radius; }

    public Circle(Point3d center, double radius)
    {
      m_plane = Plane.WorldXY;
      m_plane.Origin = center;
      m_radius = radius;
    }

    public Circle(Plane plane, Point3d center, double radius)
    {
      m_plane = plane;
      m_plane.Origin = center;
      m_radius = radius;
    }

    /// <summary>The circle through three points; the first is at parameter 0 and the others follow counter-clockwise.</summary>
    public Circle(Point3d point1, Point3d point2, Point3d point3)
    {
      var a = point1 - point3;
      var b = point2 - point3;
      var axb = Vector3d.CrossProduct(a, b);
      double l2 = axb * axb;
      if (!(l2 > 0.0))
      {
        this = Unset;
        return;
      }
      var center = point3 + Vector3d.CrossProduct((a * a) * b - (b * b) * a, axb) / (2.0 * l2);
      var normal = Vector3d.CrossProduct(point2 - point1, point3 - point1);
      var x = point1 - center;
      m_plane = new Plane(center, x, Vector3d.CrossProduct(normal, x));
      m_radius = x.Length;
    }

    /// <summary>The circle through startPoint, tangent to tangentAtP there, and through pointOnCircle.</summary>
    public Circle(Point3d startPoint, Vector3d tangentAtP, Point3d pointOnCircle)
    {
      var t = tangentAtP;
      var d = pointOnCircle - startPoint;
      var n = Vector3d.CrossProduct(t, d);
      var u = Vector3d.CrossProduct(n, t);
      if (!t.Unitize() || !u.Unitize())
      {
        this = Unset;
        return;
      }
      double r = (d * d) / (2.0 * (u * d));
      var center = startPoint + u * r;
      m_plane = new Plane(center, startPoint - center, t);
      m_radius = Math.Abs(r);
    }

    public Circle(Arc arc) { m_plane = arc.Plane; m_radius = arc.Radius; }

    public static Circle Unset => new Circle(Plane.Unset, RhinoMath.UnsetValue);

    public Plane Plane { get => m_plane; set => m_plane = value; }
    public double Radius { get => m_radius; set => m_radius = value; }
    public double Diameter { get => 2.0 * m_radius; set => m_radius = 0.5 * value; }
    public Point3d Center { get => m_plane.Origin; set => m_plane.Origin = value; }
    public Vector3d Normal => m_plane.ZAxis;
    public double Circumference => 2.0 * Math.PI * Math.Abs(m_radius);
    public bool IsValid => m_plane.IsValid && RhinoMath.IsValidDouble(m_radius) && m_radius > 0.0;

    public BoundingBox BoundingBox
    {
      get
      {
        // extent along world axis i: r * sqrt(1 - n_i^2)
        var n = m_plane.ZAxis;
        var c = Center;
        double r = Math.Abs(m_radius);
        var e = new Vector3d(r * Math.Sqrt(Math.Max(0, 1 - n.X * n.X)), r * Math.Sqrt(Math.Max(0, 1 - n.Y * n.Y)), r * Math.Sqrt(Math.Max(0, 1 - n.Z * n.Z)));
        return new BoundingBox(c - e, c + e);
      }
    }

    public Point3d PointAt(double t) => m_plane.PointAt(m_radius * Math.Cos(t), m_radius * Math.Sin(t));

    public Vector3d TangentAt(double t)
    {
      var v = -Math.Sin(t) * m_plane.XAxis + Math.Cos(t) * m_plane.YAxis;
      v.Unitize();
      return v;
    }

    public Vector3d DerivativeAt(int derivative, double t)
    {
      double r = m_radius;
      switch (((derivative % 4) + 4) % 4)
      {
        case 0: return r * Math.Cos(t) * m_plane.XAxis + r * Math.Sin(t) * m_plane.YAxis;
        case 1: return -r * Math.Sin(t) * m_plane.XAxis + r * Math.Cos(t) * m_plane.YAxis;
        case 2: return -r * Math.Cos(t) * m_plane.XAxis - r * Math.Sin(t) * m_plane.YAxis;
        default: return r * Math.Sin(t) * m_plane.XAxis - r * Math.Cos(t) * m_plane.YAxis;
      }
    }

    /// <summary>The angle in [0, 2pi) of the point's projection onto the circle's plane.</summary>
    public bool ClosestParameter(Point3d testPoint, out double t)
    {
      m_plane.ClosestParameter(testPoint, out var u, out var v);
      if (u == 0.0 && v == 0.0)
      {
        t = 0.0;
        return true;
      }
      t = Math.Atan2(v, u);
      if (t < 0.0)
        t += 2.0 * Math.PI;
      return true;
    }

    public Point3d ClosestPoint(Point3d testPoint)
    {
      ClosestParameter(testPoint, out var t);
      return PointAt(t);
    }

    /// <summary>Moves the plane; the radius follows the transformed X axis.</summary>
    public bool Transform(Transform xform)
    {
      var p = PointAt(0.0);
      var plane = m_plane;
      if (!plane.Transform(xform))
        return false;
      m_radius = plane.Origin.DistanceTo(xform * p);
      m_plane = plane;
      return true;
    }

    public bool Translate(Vector3d delta) => m_plane.Translate(delta);

    public bool Rotate(double angle, Vector3d axis) => m_plane.Rotate(angle, axis);

    public bool Rotate(double angle, Vector3d axis, Point3d point) => m_plane.Rotate(angle, axis, point);

    public void Reverse()
    {
      m_plane.YAxis = -m_plane.YAxis;
      m_plane.ZAxis = -m_plane.ZAxis;
    }

    public NurbsCurve ToNurbsCurve() => IsValid ? new ArcCurve(this).ToNurbsCurve() : null;

    public bool EpsilonEquals(Circle other, double epsilon) => m_plane.EpsilonEquals(other.m_plane, epsilon) && Math.Abs(m_radius - other.m_radius) <= epsilon;

    public bool Equals(Circle other) => m_plane == other.m_plane && m_radius == other.m_radius;
    public override bool Equals(object obj) => obj is Circle c && Equals(c);
    public override int GetHashCode() => m_plane.GetHashCode() ^ m_radius.GetHashCode();
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Circle center={0} radius={1}", Center, m_radius);
  }

  [Serializable]
  public partial struct Arc : IEquatable<Arc>
  {
    Plane m_plane;
    double m_radius;
    Interval m_angle;

    public Arc(Circle circle, double angleRadians) : this(circle, new Interval(0.0, angleRadians)) { }

    public Arc(Circle circle, Interval angleIntervalRadians)
    {
      m_plane = circle.Plane;
      m_radius = circle.Radius;
      m_angle = angleIntervalRadians;
    }

    public Arc(Plane plane, double radius, double angleRadians) : this(new Circle(plane, radius), angleRadians) { }

    public Arc(Point3d center, double radius, double angleRadians) : this(new Circle(center, radius), angleRadians) { }

    public Arc(Plane plane, Point3d center, double radius, double angleRadians) : this(new Circle(plane, center, radius), angleRadians) { }

    /// <summary>The arc from startPoint through pointOnInterior to endPoint.</summary>
    public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint)
    {
      var circle = new Circle(startPoint, pointOnInterior, endPoint);
      circle.ClosestParameter(endPoint, out var t);
      this = new Arc(circle, t);
    }

    /// <summary>The arc from pointA, tangent to tangentA there, to pointB.</summary>
    public Arc(Point3d pointA, Vector3d tangentA, Point3d pointB)
    {
      var circle = new Circle(pointA, tangentA, pointB);
      circle.ClosestParameter(pointB, out var t);
      this = new Arc(circle, t);
    }

    public static Arc Unset => new Arc(Circle.Unset, Interval.Unset);

    public Plane Plane { get => m_plane; set => m_plane = value; }
    public double Radius { get => m_radius; set => m_radius = value; }
    public double Diameter { get => 2.0 * m_radius; set => m_radius = 0.5 * value; }
    public Point3d Center { get => m_plane.Origin; set => m_plane.Origin = value; }
    public Interval AngleDomain { get => m_angle; set => m_angle = value; }
    public double StartAngle { get => m_angle.T0; set => m_angle.T0 = value; }
    public double EndAngle { get => m_angle.T1; set => m_angle.T1 = value; }
    public double Angle { get => m_angle.Length; set => m_angle.T1 = m_angle.T0 + value; }
    public double StartAngleDegrees => RhinoMath.ToDegrees(StartAngle);
    public double EndAngleDegrees => RhinoMath.ToDegrees(EndAngle);
    public double AngleDegrees => RhinoMath.ToDegrees(Angle);
    public double Length => Math.Abs(Angle * m_radius);
    public bool IsCircle => Math.Abs(Math.Abs(Angle) - 2.0 * Math.PI) <= RhinoMath.ZeroTolerance;
    public bool IsValid => m_plane.IsValid && m_radius > 0.0 && m_angle.IsValid && m_angle.Length > 0.0 && m_angle.Length <= 2.0 * Math.PI + RhinoMath.ZeroTolerance;

    Circle Circle => new Circle(m_plane, m_radius);

    public Point3d StartPoint => PointAt(m_angle.T0);
    public Point3d MidPoint => PointAt(m_angle.Mid);
    public Point3d EndPoint => PointAt(m_angle.T1);

    public Point3d PointAt(double t) => Circle.PointAt(t);

    public Vector3d TangentAt(double t) => Circle.TangentAt(t);

    public BoundingBox BoundingBox
    {
      get
      {
        // RhinoCommon gives an arc's exact bounding box. This stub only unions the two end points
        // and 127 evenly spaced interior samples, so an extreme that falls between two samples can
        // lie slightly outside the box it returns.
        var bbox = new BoundingBox(new[] { StartPoint, EndPoint });
        const int n = 128;
        for (int i = 1; i < n; i++)
          bbox.Union(PointAt(m_angle.ParameterAt(i / (double)n)));
        return bbox;
      }
    }

    public double ClosestParameter(Point3d testPoint)
    {
      Circle.ClosestParameter(testPoint, out var t);
      double t0 = m_angle.T0;
      while (t < t0) t += 2.0 * Math.PI;
      while (t >= t0 + 2.0 * Math.PI) t -= 2.0 * Math.PI;
      if (t <= m_angle.T1)
        return t;
      return PointAt(m_angle.T0).DistanceTo(testPoint) <= PointAt(m_angle.T1).DistanceTo(testPoint) ? m_angle.T0 : m_angle.T1;
    }

    public Point3d ClosestPoint(Point3d testPoint) => PointAt(ClosestParameter(testPoint));

    public bool Transform(Transform xform)
    {
      var c = Circle;
      if (!c.Transform(xform))
        return false;
      m_plane = c.Plane;
      m_radius = c.Radius;
      return true;
    }

    public void Reverse()
    {
      m_angle.Reverse();
      m_plane.YAxis = -m_plane.YAxis;
      m_plane.ZAxis = -m_plane.ZAxis;
    }

    public NurbsCurve ToNurbsCurve() => IsValid ? new ArcCurve(this).ToNurbsCurve() : null;

    public bool Equals(Arc other) => m_plane == other.m_plane && m_radius == other.m_radius && m_angle == other.m_angle;
    public override bool Equals(object obj) => obj is Arc a && Equals(a);
    public override int GetHashCode() => m_plane.GetHashCode() ^ m_radius.GetHashCode() ^ m_angle.GetHashCode();
  }

  [Serializable]
  public partial struct Ellipse : IEquatable<Ellipse>
  {
    Plane m_plane;
    double m_radius1, m_radius2;

    public Ellipse(Plane plane, double radius1, double radius2) { m_plane = plane; m_radius1 = radius1; m_radius2 = radius2; }

    public Plane Plane { get => m_plane; set => m_plane = value; }
    public double Radius1 { get => m_radius1; set => m_radius1 = value; }
    public double Radius2 { get => m_radius2; set => m_radius2 = value; }
    public bool IsValid => m_plane.IsValid && m_radius1 > 0.0 && m_radius2 > 0.0;

    public Point3d PointAt(double t) => m_plane.PointAt(m_radius1 * Math.Cos(t), m_radius2 * Math.Sin(t));

    /// <summary>The unit circle's NURBS form scaled by the radii in the ellipse's plane.</summary>
    public NurbsCurve ToNurbsCurve()
    {
      if (!IsValid)
        return null;
      var curve = new Circle(m_plane, 1.0).ToNurbsCurve();
      if (curve != null)
        curve.Transform(Geometry.Transform.Scale(m_plane, m_radius1, m_radius2, 1.0));
      return curve;
    }

    public bool Equals(Ellipse other) => m_plane == other.m_plane && m_radius1 == other.m_radius1 && m_radius2 == other.m_radius2;
    public override bool Equals(object obj) => obj is Ellipse e && Equals(e);
    public override int GetHashCode() => m_plane.GetHashCode() ^ m_radius1.GetHashCode() ^ (m_radius2.GetHashCode() * 397);
  }
}
