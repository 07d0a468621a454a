// RhinoCommon stand-in: Rhino.Geometry.ArcCurve, an arc or circle; domain is the angle interval unless set.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
  /// <summary>Held as center + cos(a)*U + sin(a)*V so that any affine transform keeps it exact
  /// (after a non-uniform scale it is an elliptical arc and Arc gives the nearest circular reading).</summary>
  [Serializable]
  public partial class ArcCurve : Curve
  {
    Point3d m_center;
    Vector3d m_u, m_v;
    Interval m_angle;
    Interval m_domain;

    public ArcCurve() : this(new Circle(1.0)) { }

    public ArcCurve(Arc arc) : this(arc, arc.AngleDomain.T0, arc.AngleDomain.T1) { }

    public ArcCurve(Arc arc, double t0, double t1)
    {
      var plane = arc.Plane;
      m_center = plane.Origin;
      m_u = plane.XAxis * arc.Radius;
      m_v = plane.YAxis * arc.Radius;
      m_angle = arc.AngleDomain;
      m_domain = t1 > t0 ? new Interval(t0, t1) : new Interval(0, 1);
    }

    public ArcCurve(Circle circle) : this(new Arc(circle, new Interval(0.0, 2.0 * Math.PI))) { }

    public ArcCurve(Circle circle, double t0, double t1) : this(new Arc(circle, new Interval(0.0, 2.0 * Math.PI)), t0, t1) { }

    public ArcCurve(ArcCurve other)
    {
      m_center = other.m_center; m_u = other.m_u; m_v = other.m_v; m_angle = other.m_angle; m_domain = other.m_domain;
    }

    double AngleAt(double t) => m_angle.ParameterAt(m_domain.NormalizedParameterAt(t));

    Point3d PointAtAngle(double a) => m_center + Math.Cos(a) * m_u + Math.Sin(a) * m_v;

    public Arc Arc
    {
      get
      {
        var x = m_u; x.Unitize();
        var y = m_v - (m_v * x) * x; y.Unitize();
        return new Arc(new Circle(new Plane(m_center, x, y), 0.5 * (m_u.Length + m_v.Length)), m_angle);
      }
    }

    public double Radius => Arc.Radius;
    public double AngleRadians => m_angle.Length;
    public double AngleDegrees => RhinoMath.ToDegrees(m_angle.Length);
    public bool IsCompleteCircle => Math.Abs(Math.Abs(m_angle.Length) - 2.0 * Math.PI) <= RhinoMath.ZeroTolerance;

    internal override Point3d Evaluate(double t) => PointAtAngle(AngleAt(t));

    internal override Vector3d Derivative(double t)
    {
      double a = AngleAt(t);
      double k = m_angle.Length / m_domain.Length;
      return (-Math.Sin(a) * m_u + Math.Cos(a) * m_v) * k;
    }

    internal override double[] SampleParameters()
    {
      int n = Math.Max(8, (int)Math.Ceiling(Math.Abs(RhinoMath.ToDegrees(m_angle.Length))));
      return UniformParameters(n);
    }

    internal override Interval GetDomain() => m_domain;
    internal override void SetDomain(Interval domain) => m_domain = domain;
    internal override Curve Copy() => new ArcCurve(this);

    internal override bool ReverseCore()
    {
      m_angle = new Interval(-m_angle.T1, -m_angle.T0);
      m_v = -m_v;
      return true;
    }

    internal override Curve TrimCore(double t0, double t1)
    {
      var c = new ArcCurve(this);
      c.m_angle = new Interval(AngleAt(t0), AngleAt(t1));
      c.m_domain = new Interval(t0, t1);
      return c;
    }

    internal override bool ChangeSeamCore(double t)
    {
      double a = AngleAt(t);
      m_angle = new Interval(a, a + m_angle.Length);
      return true;
    }

    public override int Degree => 2;

    public override bool IsClosed => IsCompleteCircle;

    /// <summary>
    /// In this stub IsArc answers false once a transform has left the two axis vectors of unequal
    /// length (beyond the tolerance, or 1e-12 of the first length) or not perpendicular (beyond
    /// 1e-9 of their lengths' product), as after a non-uniform scale; Rhino's ArcCurve holds a
    /// circular arc and answers true for any valid one.
    /// </summary>
    public override bool IsArc(double tolerance)
      => Math.Abs(m_u.Length - m_v.Length) <= Math.Max(tolerance, 1e-12 * m_u.Length) && Math.Abs(m_u * m_v) <= 1e-9 * m_u.Length * m_v.Length;

    public override bool TryGetPlane(out Plane plane, double tolerance)
    {
      plane = new Plane(m_center, m_u, m_v);
      return true;
    }

    public override bool Transform(Transform xform)
    {
      m_center = xform * m_center;
      m_u = xform * m_u;
      m_v = xform * m_v;
      Changed();
      return true;
    }

    /// <summary>Exact rational quadratic form: one Bezier piece per quarter turn (or less).</summary>
    public override NurbsCurve ToNurbsCurve()
    {
      int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(m_angle.Length) / (0.5 * Math.PI) - 1e-9));
      double step = m_angle.Length / n;
      double w = Math.Cos(0.5 * step);
      var pts = new List<Point3d>();
      var wts = new List<double>();
      var knots = new List<double>();
      for (int i = 0; i < n; i++)
      {
        double a0 = m_angle.T0 + i * step;
        double am = a0 + 0.5 * step;
        if (i == 0) { pts.Add(PointAtAngle(a0)); wts.Add(1.0); }
        pts.Add(m_center + (Math.Cos(am) * m_u + Math.Sin(am) * m_v) / w);
        wts.Add(w);
        pts.Add(PointAtAngle(a0 + step));
        wts.Add(1.0);
        double k = m_domain.ParameterAt(i / (double)n);
        knots.Add(k); knots.Add(k);
      }
      knots.Add(m_domain.T1); knots.Add(m_domain.T1);
      return new NurbsCurve(2, pts.ToArray(), wts.ToArray(), knots.ToArray());
    }
  }
}
