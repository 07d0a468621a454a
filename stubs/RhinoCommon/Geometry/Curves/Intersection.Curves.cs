// RhinoCommon stand-in: Rhino.Geometry.Intersect's curve and line members (Intersection, CurveIntersections, IntersectionEvent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
  public enum LineCircleIntersection { None = 0, Single = 1, Multiple = 2 }

  public static partial class Intersection
  {
    /// <summary>Point events where the sample polylines come within tolerance, refined on the exact curves.
    /// Overlaps are reported as their end points only.</summary>
    public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
    {
      // overlapTolerance is never read in this stub, and no overlap events are made; RhinoCommon
      // uses it to find stretches where the curves overlap and returns them as overlap events.
      var events = new List<IntersectionEvent>();
      if (curveA == null || curveB == null)
        return new CurveIntersections(events);
      double tol = Math.Max(tolerance, 1e-9);
      Collect(curveA, curveB, tol, false, events);
      return new CurveIntersections(events);
    }

    public static CurveIntersections CurveSelf(Curve curve, double tolerance)
    {
      var events = new List<IntersectionEvent>();
      if (curve != null)
        Collect(curve, curve, Math.Max(tolerance, 1e-9), true, events);
      return new CurveIntersections(events);
    }

    static void Collect(Curve a, Curve b, double tol, bool self, List<IntersectionEvent> events)
    {
      var pa = a.SampleP; var ta = a.SampleT;
      var pb = b.SampleP; var tb = b.SampleT;
      int na = pa.Length - 1, nb = pb.Length - 1;
      if (na < 1 || nb < 1)
        return;
      bool closed = self && a.IsClosed;
      var boxB = new BoundingBox[nb];
      for (int j = 0; j < nb; j++)
      {
        boxB[j] = new BoundingBox(new[] { pb[j], pb[j + 1] });
        boxB[j].Inflate(tol);
      }
      double dA = Math.Abs(a.Domain.Length), dB = Math.Abs(b.Domain.Length);
      for (int i = 0; i < na; i++)
      {
        var boxA = new BoundingBox(new[] { pa[i], pa[i + 1] });
        for (int j = self ? i + 2 : 0; j < nb; j++)
        {
          if (closed && i == 0 && j == nb - 1)
            continue;
          var bb = boxB[j];
          if (boxA.Min.X > bb.Max.X || boxA.Max.X < bb.Min.X || boxA.Min.Y > bb.Max.Y || boxA.Max.Y < bb.Min.Y || boxA.Min.Z > bb.Max.Z || boxA.Max.Z < bb.Min.Z)
            continue;
          Curve.SegmentSegment(pa[i], pa[i + 1], pb[j], pb[j + 1], out double s, out double u);
          var qa = pa[i] + (pa[i + 1] - pa[i]) * s;
          var qb = pb[j] + (pb[j + 1] - pb[j]) * u;
          if (qa.DistanceTo(qb) > tol)
            continue;
          double t1 = ta[i] + s * (ta[i + 1] - ta[i]);
          double t2 = tb[j] + u * (tb[j + 1] - tb[j]);
          Refine(a, b, ref t1, ref t2, ta[i], ta[i + 1], tb[j], tb[j + 1]);
          var p1 = a.PointAt(t1); var p2 = b.PointAt(t2);
          if (p1.DistanceTo(p2) > tol && qa.DistanceTo(qb) <= tol)
          {
            t1 = ta[i] + s * (ta[i + 1] - ta[i]);
            t2 = tb[j] + u * (tb[j + 1] - tb[j]);
            p1 = a.PointAt(t1); p2 = b.PointAt(t2);
          }
          if (self && Math.Abs(t1 - t2) <= 1e-9 * dA)
            continue;
          bool dup = events.Any(e => Math.Abs(e.ParameterA - t1) <= 1e-7 * Math.Max(1, dA) || e.PointA.DistanceTo(p1) <= tol);
          if (!dup)
            events.Add(new IntersectionEvent(p1, p2, t1, t2));
        }
      }
      events.Sort((x, y) => x.ParameterA.CompareTo(y.ParameterA));
    }

    /// <summary>Gauss-Newton on A(s) - B(t), kept inside the two sample segments.</summary>
    static void Refine(Curve a, Curve b, ref double s, ref double t, double s0, double s1, double t0, double t1)
    {
      for (int k = 0; k < 8; k++)
      {
        var f = a.PointAt(s) - b.PointAt(t);
        var da = a.Derivative(s); var db = -b.Derivative(t);
        double a11 = da * da, a12 = da * db, a22 = db * db;
        double r1 = -(da * f), r2 = -(db * f);
        double det = a11 * a22 - a12 * a12;
        if (Math.Abs(det) < 1e-300)
          return;
        double ds = (r1 * a22 - r2 * a12) / det, dt = (a11 * r2 - a12 * r1) / det;
        s = Math.Max(s0, Math.Min(s1, s + ds));
        t = Math.Max(t0, Math.Min(t1, t + dt));
        if (Math.Abs(ds) <= 1e-15 * (1 + Math.Abs(s)) && Math.Abs(dt) <= 1e-15 * (1 + Math.Abs(t)))
          return;
      }
    }

    /// <summary>Sign changes of the samples' signed distances (a closed curve's last sample taken as its first), bisected
    /// on the exact curve.</summary>
    public static CurveIntersections CurvePlane(Curve curve, Plane plane, double tolerance)
    {
      // A stretch of the curve lying in the plane gives only isolated point events in this stub,
      // whereas RhinoCommon reports such a stretch as an overlap event.
      var events = new List<IntersectionEvent>();
      if (curve == null)
        return new CurveIntersections(events);
      var st = curve.SampleT; var sp = curve.SampleP;
      var z = plane.ZAxis;
      Func<double, double> dist = t => (curve.PointAt(t) - plane.Origin) * z;
      var d = sp.Select(p => (p - plane.Origin) * z).ToArray();
      if (curve.IsClosed && d.Length > 1)
        d[d.Length - 1] = d[0];
      for (int i = 0; i < st.Length; i++)
      {
        double t;
        if (d[i] == 0)
          t = st[i];
        else if (i + 1 < st.Length && d[i + 1] != 0 && (d[i] < 0) != (d[i + 1] < 0))
        {
          double lo = st[i], hi = st[i + 1], flo = d[i];
          for (int k = 0; k < 100 && hi - lo > 1e-15 * (1 + Math.Abs(lo)); k++)
          {
            double mid = 0.5 * (lo + hi), fm = dist(mid);
            if ((fm < 0) == (flo < 0)) { lo = mid; flo = fm; } else hi = mid;
          }
          t = 0.5 * (lo + hi);
        }
        else
          continue;
        var p = curve.PointAt(t);
        if (events.Any(e => e.PointA.DistanceTo(p) <= Math.Max(tolerance, 1e-12)))
          continue;
        plane.ClosestParameter(p, out double u, out double v);
        events.Add(new IntersectionEvent(p, plane.ClosestPoint(p), t, u) { m_paramB2 = v });
      }
      if (curve.IsClosed && events.Count > 1 && events[0].PointA.DistanceTo(events[events.Count - 1].PointA) <= Math.Max(tolerance, 1e-12))
        events.RemoveAt(events.Count - 1);
      return new CurveIntersections(events);
    }

    public static bool LinePlane(Line line, Plane plane, out double lineParameter)
    {
      var z = plane.ZAxis;
      double den = line.Direction * z;
      lineParameter = RhinoMath.UnsetValue;
      if (Math.Abs(den) <= RhinoMath.ZeroTolerance * Math.Max(1.0, line.Direction.Length))
        return false;
      lineParameter = ((plane.Origin - line.From) * z) / den;
      return true;
    }

    public static bool LineLine(Line lineA, Line lineB, out double a, out double b)
    {
      var d1 = lineA.Direction; var d2 = lineB.Direction; var r = lineA.From - lineB.From;
      double aa = d1 * d1, bb = d1 * d2, cc = d2 * d2, dd = d1 * r, ee = d2 * r;
      double den = aa * cc - bb * bb;
      a = b = 0;
      if (aa <= 0 || cc <= 0 || Math.Abs(den) <= 1e-14 * aa * cc)
        return false;
      a = (bb * ee - cc * dd) / den;
      b = (aa * ee - bb * dd) / den;
      return true;
    }

    public static bool LineLine(Line lineA, Line lineB, out double a, out double b, double tolerance, bool finiteSegments)
    {
      if (!LineLine(lineA, lineB, out a, out b))
        return false;
      if (finiteSegments)
      {
        Curve.SegmentSegment(lineA.From, lineA.To, lineB.From, lineB.To, out a, out b);
      }
      if (tolerance > 0 && lineA.PointAt(a).DistanceTo(lineB.PointAt(b)) > tolerance)
        return false;
      return true;
    }

    public static LineCircleIntersection LineCircle(Line line, Circle circle, out double t1, out Point3d point1, out double t2, out Point3d point2)
    {
      // the line within the circle's plane (its projection) against the circle
      var pl = circle.Plane;
      pl.ClosestParameter(line.From, out double x0, out double y0);
      pl.ClosestParameter(line.To, out double x1, out double y1);
      double dx = x1 - x0, dy = y1 - y0, r = circle.Radius;
      double A = dx * dx + dy * dy, B = 2 * (x0 * dx + y0 * dy), C = x0 * x0 + y0 * y0 - r * r;
      t1 = t2 = RhinoMath.UnsetValue;
      point1 = point2 = Point3d.Unset;
      double disc = B * B - 4 * A * C;
      if (A <= 0 || disc < 0)
        return LineCircleIntersection.None;
      double sq = Math.Sqrt(disc);
      t1 = (-B - sq) / (2 * A);
      t2 = (-B + sq) / (2 * A);
      point1 = line.PointAt(t1);
      point2 = line.PointAt(t2);
      if (sq <= RhinoMath.ZeroTolerance * Math.Max(1, Math.Abs(B)))
        return LineCircleIntersection.Single;
      return LineCircleIntersection.Multiple;
    }
  }

  public partial class CurveIntersections : IList<IntersectionEvent>, IDisposable
  {
    readonly List<IntersectionEvent> m_events;

    internal CurveIntersections(List<IntersectionEvent> events) { m_events = events; }

    public int Count => m_events.Count;
    public IntersectionEvent this[int index] { get => m_events[index]; set => throw new NotSupportedException(); }
    public bool IsReadOnly => true;
    public int IndexOf(IntersectionEvent item) => m_events.IndexOf(item);
    public bool Contains(IntersectionEvent item) => m_events.Contains(item);
    public void CopyTo(IntersectionEvent[] array, int arrayIndex) => m_events.CopyTo(array, arrayIndex);
    void IList<IntersectionEvent>.Insert(int index, IntersectionEvent item) => throw new NotSupportedException();
    void IList<IntersectionEvent>.RemoveAt(int index) => throw new NotSupportedException();
    void ICollection<IntersectionEvent>.Add(IntersectionEvent item) => throw new NotSupportedException();
    void ICollection<IntersectionEvent>.Clear() => throw new NotSupportedException();
    bool ICollection<IntersectionEvent>.Remove(IntersectionEvent item) => throw new NotSupportedException();
    public IEnumerator<IntersectionEvent> GetEnumerator() => m_events.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    /// <summary>
    /// Dispose is empty in this stub; RhinoCommon's Dispose releases the native intersection array
    /// that the events were read from.
    /// </summary>
    public void Dispose() { }
  }

  public partial class IntersectionEvent
  {
    readonly Point3d m_pointA, m_pointB;
    readonly double m_paramA, m_paramB;
    internal double m_paramB2;

    internal IntersectionEvent(Point3d pointA, Point3d pointB, double parameterA, double parameterB)
    {
      m_pointA = pointA; m_pointB = pointB; m_paramA = parameterA; m_paramB = parameterB;
    }

    /// <summary>
    /// IsPoint and IsOverlap are fixed here, so every event is a point event; in RhinoCommon an
    /// overlap event has IsOverlap true and IsPoint false, and its PointA2, PointB2, OverlapA and
    /// OverlapB give the two ends of the overlap.
    /// </summary>
    public bool IsPoint => true;
    public bool IsOverlap => false;
    public Point3d PointA => m_pointA;
    public Point3d PointA2 => m_pointA;
    public Point3d PointB => m_pointB;
    public Point3d PointB2 => m_pointB;
    public double ParameterA => m_paramA;
    public double ParameterB => m_paramB;
    public Interval OverlapA => new Interval(m_paramA, m_paramA);
    public Interval OverlapB => new Interval(m_paramB, m_paramB);

    public void SurfacePointParameter(out double u, out double v) { u = m_paramB; v = m_paramB2; }
  }
}
