// RhinoCommon stand-in: Rhino.Geometry.PolylineCurve; vertex i sits at parameter i unless the domain is set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  [Serializable]
  public partial class PolylineCurve : Curve
  {
    Point3d[] m_pts;
    double[] m_t;

    public PolylineCurve() : this(new Point3d[0]) { }

    public PolylineCurve(IEnumerable<Point3d> points)
    {
      m_pts = points.ToArray();
      m_t = new double[m_pts.Length];
      for (int i = 0; i < m_t.Length; i++)
        m_t[i] = i;
    }

    public PolylineCurve(PolylineCurve other)
    {
      m_pts = (Point3d[])other.m_pts.Clone();
      m_t = (double[])other.m_t.Clone();
    }

    internal PolylineCurve(Point3d[] points, double[] t)
    {
      m_pts = points;
      m_t = t;
    }

    public int PointCount => m_pts.Length;
    public Point3d Point(int index) => m_pts[index];
    public void SetPoint(int index, Point3d point) { m_pts[index] = point; Changed(); }
    public Polyline ToPolyline() => new Polyline(m_pts);

    int Span(double t)
    {
      int n = m_t.Length;
      if (n < 2 || t <= m_t[0]) return 0;
      if (t >= m_t[n - 1]) return n - 2;
      int i = Array.BinarySearch(m_t, t);
      if (i < 0) i = ~i - 1;
      return Math.Min(i, n - 2);
    }

    internal override Point3d Evaluate(double t)
    {
      if (m_pts.Length == 0) return Point3d.Unset;
      if (m_pts.Length == 1) return m_pts[0];
      int i = Span(t);
      double f = (t - m_t[i]) / (m_t[i + 1] - m_t[i]);
      return m_pts[i] + (m_pts[i + 1] - m_pts[i]) * f;
    }

    internal override Vector3d Derivative(double t)
    {
      if (m_pts.Length < 2) return Vector3d.Zero;
      int i = Span(t);
      return (m_pts[i + 1] - m_pts[i]) / (m_t[i + 1] - m_t[i]);
    }

    internal override double[] SampleParameters() => m_t.Length > 0 ? (double[])m_t.Clone() : new[] { 0.0 };
    internal override Interval GetDomain() => m_t.Length > 1 ? new Interval(m_t[0], m_t[m_t.Length - 1]) : new Interval(0, 0);

    internal override void SetDomain(Interval domain)
    {
      var d = GetDomain();
      for (int i = 0; i < m_t.Length; i++)
        m_t[i] = domain.ParameterAt(d.NormalizedParameterAt(m_t[i]));
    }

    internal override Curve Copy() => new PolylineCurve(this);

    internal override bool ReverseCore()
    {
      Array.Reverse(m_pts);
      var d = GetDomain();
      var t = m_t.Select(x => d.T0 + d.T1 - x).Reverse().ToArray();
      m_t = t;
      return true;
    }

    internal override Curve TrimCore(double t0, double t1)
    {
      var pts = new List<Point3d> { Evaluate(t0) };
      var ts = new List<double> { t0 };
      for (int i = 0; i < m_t.Length; i++)
        if (m_t[i] > t0 && m_t[i] < t1) { pts.Add(m_pts[i]); ts.Add(m_t[i]); }
      pts.Add(Evaluate(t1)); ts.Add(t1);
      return new PolylineCurve(pts.ToArray(), ts.ToArray());
    }

    internal override bool ChangeSeamCore(double t)
    {
      var d = GetDomain();
      var a = (PolylineCurve)TrimCore(t, d.T1);
      var b = (PolylineCurve)TrimCore(d.T0, t);
      var pts = a.m_pts.Concat(b.m_pts.Skip(1)).ToArray();
      var ts = a.m_t.Concat(b.m_t.Skip(1).Select(x => x + d.Length)).ToArray();
      m_pts = pts;
      m_t = ts;
      return true;
    }

    internal override bool SetStartPointCore(Point3d p) { if (m_pts.Length == 0) return false; m_pts[0] = p; return true; }
    internal override bool SetEndPointCore(Point3d p) { if (m_pts.Length == 0) return false; m_pts[m_pts.Length - 1] = p; return true; }

    public override int Degree => 1;

    public override bool IsClosed => m_pts.Length >= 4 && m_pts[0].DistanceTo(m_pts[m_pts.Length - 1]) <= 1e-10 * Math.Max(1.0, Size);

    public override bool IsPolyline() => true;

    public override bool TryGetPolyline(out Polyline polyline)
    {
      polyline = new Polyline(m_pts);
      return true;
    }

    public override Curve[] DuplicateSegments()
    {
      var list = new List<Curve>();
      for (int i = 0; i + 1 < m_pts.Length; i++)
        list.Add(new LineCurve(new Line(m_pts[i], m_pts[i + 1]), m_t[i], m_t[i + 1]));
      return list.ToArray();
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < m_pts.Length; i++)
        m_pts[i] = xform * m_pts[i];
      Changed();
      return true;
    }

    public override NurbsCurve ToNurbsCurve() => m_pts.Length < 2 ? null : new NurbsCurve(1, (Point3d[])m_pts.Clone(), null, (double[])m_t.Clone());
  }
}
