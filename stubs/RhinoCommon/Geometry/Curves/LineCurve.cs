// RhinoCommon stand-in: Rhino.Geometry.LineCurve, a straight segment with domain [0, length] unless set.
using System;

namespace Rhino.Geometry
{
  [Serializable]
  public partial class LineCurve : Curve
  {
    Line m_line;
    Interval m_domain;

    public LineCurve() : this(new Line(Point3d.Origin, new Point3d(1, 0, 0))) { }

    public LineCurve(Line line) : this(line, 0.0, line.Length) { }

    public LineCurve(Point3d from, Point3d to) : this(new Line(from, to)) { }

    public LineCurve(Point2d from, Point2d to) : this(new Line(new Point3d(from.X, from.Y, 0), new Point3d(to.X, to.Y, 0))) { }

    public LineCurve(Line line, double t0, double t1)
    {
      m_line = line;
      m_domain = t1 > t0 ? new Interval(t0, t1) : new Interval(0, 1);
    }

    public LineCurve(LineCurve other) : this(other.m_line, other.m_domain.T0, other.m_domain.T1) { }

    public Line Line
    {
      get => m_line;
      set { m_line = value; Changed(); }
    }

    internal override Point3d Evaluate(double t) => m_line.PointAt(m_domain.NormalizedParameterAt(t));
    internal override Vector3d Derivative(double t) => m_line.Direction / m_domain.Length;
    internal override double[] SampleParameters() => new[] { m_domain.T0, m_domain.T1 };
    internal override Interval GetDomain() => m_domain;
    internal override void SetDomain(Interval domain) => m_domain = domain;
    internal override Curve Copy() => new LineCurve(this);

    internal override bool ReverseCore()
    {
      m_line.Flip();
      return true;
    }

    internal override Curve TrimCore(double t0, double t1)
      => new LineCurve(new Line(Evaluate(t0), Evaluate(t1)), t0, t1);

    internal override bool ChangeSeamCore(double t) => false;

    internal override bool SetStartPointCore(Point3d p) { m_line.From = p; return true; }
    internal override bool SetEndPointCore(Point3d p) { m_line.To = p; return true; }

    public override int Degree => 1;
    public override bool IsClosed => false;
    public override bool IsPolyline() => true;
    public override bool IsArc(double tolerance) => false;

    public override bool TryGetPolyline(out Polyline polyline)
    {
      polyline = new Polyline(new[] { m_line.From, m_line.To });
      return true;
    }

    public override bool Transform(Transform xform)
    {
      bool rc = m_line.Transform(xform);
      Changed();
      return rc;
    }

    public override NurbsCurve ToNurbsCurve()
      => new NurbsCurve(1, new[] { m_line.From, m_line.To }, null, new[] { m_domain.T0, m_domain.T1 });
  }
}
