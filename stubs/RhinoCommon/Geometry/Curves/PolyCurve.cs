// RhinoCommon stand-in: Rhino.Geometry.PolyCurve, segments end to start; segment i spans its own domain shifted to follow segment i-1.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  [Serializable]
  public partial class PolyCurve : Curve
  {
    List<Curve> m_segments = new List<Curve>();

    public PolyCurve() { }

    public PolyCurve(PolyCurve other)
    {
      m_segments = other.m_segments.Select(s => s.Copy()).ToList();
    }

    public int SegmentCount => m_segments.Count;

    public Curve SegmentCurve(int index) => index >= 0 && index < m_segments.Count ? m_segments[index] : null;

    public Curve[] Explode() => m_segments.SelectMany(s => s is PolyCurve p ? p.Explode() : new[] { s.Copy() }).ToArray();

    public bool Append(Line line) => Append(new LineCurve(line));

    public bool Append(Arc arc) => Append(new ArcCurve(arc));

    /// <summary>Adds a copy of the curve after the last segment; its domain is shifted to follow on.</summary>
    public bool Append(Curve curve)
    {
      // This stub never moves the appended curve's start onto the current end and never refuses a
      // closed curve; RhinoCommon's Append matches the new curve's start to the polycurve's end
      // and fails when the polycurve is closed.
      if (curve == null)
        return false;
      if (curve is PolyCurve poly)
      {
        foreach (var seg in poly.m_segments)
          Append(seg);
        return true;
      }
      var c = curve.Copy();
      var d = c.GetDomain();
      double start = m_segments.Count > 0 ? m_segments[m_segments.Count - 1].GetDomain().T1 : d.T0;
      c.SetDomain(new Interval(start, start + d.Length));
      c.Changed();
      m_segments.Add(c);
      Changed();
      return true;
    }

    int SegmentAt(double t)
    {
      for (int i = 0; i < m_segments.Count; i++)
        if (t < m_segments[i].GetDomain().T1)
          return i;
      return m_segments.Count - 1;
    }

    internal override Point3d Evaluate(double t) => m_segments.Count == 0 ? Point3d.Unset : m_segments[SegmentAt(t)].Evaluate(t);

    internal override Vector3d Derivative(double t) => m_segments.Count == 0 ? Vector3d.Zero : m_segments[SegmentAt(t)].Derivative(t);

    internal override double[] SampleParameters()
    {
      var list = new List<double>();
      foreach (var s in m_segments)
      {
        var st = s.SampleT;
        list.AddRange(list.Count == 0 ? st : st.Skip(1));
      }
      if (list.Count == 0) list.Add(0.0);
      return list.ToArray();
    }

    internal override Interval GetDomain()
      => m_segments.Count == 0 ? new Interval(0, 0) : new Interval(m_segments[0].GetDomain().T0, m_segments[m_segments.Count - 1].GetDomain().T1);

    internal override void SetDomain(Interval domain)
    {
      var d = GetDomain();
      foreach (var s in m_segments)
      {
        var sd = s.GetDomain();
        s.SetDomain(new Interval(domain.ParameterAt(d.NormalizedParameterAt(sd.T0)), domain.ParameterAt(d.NormalizedParameterAt(sd.T1))));
        s.Changed();
      }
    }

    internal override Curve Copy() => new PolyCurve(this);

    internal override bool ReverseCore()
    {
      var d = GetDomain();
      foreach (var s in m_segments)
      {
        var sd = s.GetDomain();
        s.ReverseCore();
        s.SetDomain(new Interval(d.T0 + d.T1 - sd.T1, d.T0 + d.T1 - sd.T0));
        s.Changed();
      }
      m_segments.Reverse();
      return true;
    }

    internal override Curve TrimCore(double t0, double t1)
    {
      var r = new PolyCurve();
      foreach (var s in m_segments)
      {
        var sd = s.GetDomain();
        double a = Math.Max(t0, sd.T0), b = Math.Min(t1, sd.T1);
        if (b - a > 1e-12 * Math.Max(1.0, Math.Abs(sd.Length)))
        {
          var piece = (a <= sd.T0 && b >= sd.T1) ? s.Copy() : s.TrimCore(a, b);
          if (piece != null)
            r.AppendKeepDomain(piece);
        }
      }
      if (r.SegmentCount == 0) return null;
      return r.SegmentCount == 1 ? r.m_segments[0] : r;
    }

    void AppendKeepDomain(Curve c)
    {
      m_segments.Add(c);
      Changed();
    }

    internal override bool ChangeSeamCore(double t)
    {
      var d = GetDomain();
      var a = TrimCore(t, d.T1);
      var b = TrimCore(d.T0, t);
      var segs = new List<Curve>();
      foreach (var c in new[] { a, b })
      {
        if (c is PolyCurve p) segs.AddRange(p.m_segments); else if (c != null) segs.Add(c);
      }
      m_segments = new List<Curve>();
      foreach (var c in segs)
        Append(c);
      return true;
    }

    internal override bool SetStartPointCore(Point3d p)
    {
      if (m_segments.Count == 0) return false;
      if (!m_segments[0].SetStartPointCore(p))
        m_segments[0] = Snapped(m_segments[0], p, true);
      m_segments[0].Changed();
      return true;
    }

    internal override bool SetEndPointCore(Point3d p)
    {
      if (m_segments.Count == 0) return false;
      int i = m_segments.Count - 1;
      if (!m_segments[i].SetEndPointCore(p))
        m_segments[i] = Snapped(m_segments[i], p, false);
      m_segments[i].Changed();
      return true;
    }

    /// <summary>A segment that cannot move its end (an arc) becomes its NURBS form, whose end point can.</summary>
    internal static Curve Snapped(Curve c, Point3d p, bool start)
    {
      var n = c.ToNurbsCurve();
      if (start) n.SetStartPointCore(p); else n.SetEndPointCore(p);
      n.Changed();
      return n;
    }

    public override int Degree => m_segments.Count == 0 ? 1 : m_segments.Max(s => s.Degree);

    public override bool IsPolyline() => m_segments.Count > 0 && m_segments.All(s => s.IsPolyline());

    public override bool TryGetPolyline(out Polyline polyline)
    {
      polyline = null;
      if (!IsPolyline())
        return false;
      var pts = new List<Point3d>();
      foreach (var s in m_segments)
      {
        s.TryGetPolyline(out var pl);
        pts.AddRange(pts.Count == 0 ? pl : pl.Skip(1));
      }
      polyline = new Polyline(pts);
      return true;
    }

    public override Curve[] DuplicateSegments() => Explode();

    public override bool Transform(Transform xform)
    {
      bool rc = true;
      foreach (var s in m_segments)
        rc &= s.Transform(xform);
      Changed();
      return rc;
    }

    /// <summary>Exact: every segment's NURBS form raised to the highest degree, then joined.</summary>
    public override NurbsCurve ToNurbsCurve()
    {
      if (m_segments.Count == 0)
        return null;
      var parts = Explode().Select(s => s.ToNurbsCurve()).Where(n => n != null).ToList();
      int degree = parts.Max(n => n.Degree);
      return NurbsCurve.Join(parts.Select(n => n.ElevatedTo(degree)).ToList());
    }
  }
}
