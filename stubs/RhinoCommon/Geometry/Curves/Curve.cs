// RhinoCommon stand-in: Rhino.Geometry.Curve, the base of every curve. Queries answer from an ordered list of samples.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;

namespace Rhino.Geometry
{
  [Serializable]
  public abstract partial class Curve : GeometryBase
  {
    [NonSerialized] double[] m_st;     // sample parameters, increasing, first = Domain.T0, last = Domain.T1
    [NonSerialized] Point3d[] m_sp;    // sample points
    [NonSerialized] double[] m_sl;     // arc length from the start to each sample

    // ---- what each curve supplies ----------------------------------------------------------------

    /// <summary>The point at parameter t (exact for the curve's own definition).</summary>
    internal abstract Point3d Evaluate(double t);

    /// <summary>Increasing parameters, Domain.T0 .. Domain.T1, at which the curve is sampled
    /// (lines: the ends, polylines: the vertices, arcs: finely, NURBS: several per span).</summary>
    internal abstract double[] SampleParameters();

    internal abstract Interval GetDomain();
    internal abstract void SetDomain(Interval domain);
    internal abstract bool ReverseCore();
    /// <summary>The piece over [t0, t1], t0 &lt; t1 inside the domain.</summary>
    internal abstract Curve TrimCore(double t0, double t1);
    internal abstract Curve Copy();

    /// <summary>First derivative by second-order differences (one-sided at the ends) unless a curve knows better.</summary>
    internal virtual Vector3d Derivative(double t)
    {
      var d = GetDomain();
      double h = 1e-6 * Math.Max(Math.Abs(d.Length), 1e-9);
      if (t - h >= d.T0 && t + h <= d.T1)
        return (Evaluate(t + h) - Evaluate(t - h)) / (2 * h);
      if (t + 2 * h <= d.T1)
        return (4 * (Evaluate(t + h) - Evaluate(t)) - (Evaluate(t + 2 * h) - Evaluate(t))) / (2 * h);
      return (4 * (Evaluate(t) - Evaluate(t - h)) - (Evaluate(t) - Evaluate(t - 2 * h))) / (2 * h);
    }

    /// <summary>Call after every change of the curve's data: drops the cached samples.</summary>
    internal void Changed()
    {
      m_st = null;
      m_sp = null;
      m_sl = null;
    }

    void EnsureSamples()
    {
      if (m_st != null)
        return;
      var st = SampleParameters();
      var sp = new Point3d[st.Length];
      var sl = new double[st.Length];
      for (int i = 0; i < st.Length; i++)
      {
        sp[i] = Evaluate(st[i]);
        if (i > 0)
          sl[i] = sl[i - 1] + sp[i].DistanceTo(sp[i - 1]);
      }
      m_sp = sp;
      m_sl = sl;
      m_st = st;
    }

    internal double[] SampleT { get { EnsureSamples(); return m_st; } }
    internal Point3d[] SampleP { get { EnsureSamples(); return m_sp; } }
    internal double[] SampleL { get { EnsureSamples(); return m_sl; } }

    internal override IEnumerable<Point3d> SamplePoints() => SampleP;

    /// <summary>Evenly spaced parameters over the domain, count segments.</summary>
    internal double[] UniformParameters(int count)
    {
      var d = GetDomain();
      var t = new double[count + 1];
      for (int i = 0; i <= count; i++)
        t[i] = d.ParameterAt(i / (double)count);
      t[count] = d.T1;
      return t;
    }

    /// <summary>Index i of the sample segment [i, i+1] holding parameter t.</summary>
    internal int SegmentIndex(double t)
    {
      var st = SampleT;
      int n = st.Length;
      if (n < 2 || t <= st[0])
        return 0;
      if (t >= st[n - 1])
        return Math.Max(0, n - 2);
      int lo = 0, hi = n - 1;
      while (hi - lo > 1)
      {
        int mid = (lo + hi) / 2;
        if (st[mid] <= t) lo = mid; else hi = mid;
      }
      return lo;
    }

    internal double LengthAt(double t)
    {
      var st = SampleT; var sl = SampleL;
      if (st.Length < 2)
        return 0.0;
      int i = SegmentIndex(t);
      double dt = st[i + 1] - st[i];
      double f = dt > 0 ? (t - st[i]) / dt : 0.0;
      f = Math.Max(0.0, Math.Min(1.0, f));
      return sl[i] + f * (sl[i + 1] - sl[i]);
    }

    internal double ParameterAtLength(double length)
    {
      var st = SampleT; var sl = SampleL;
      int n = st.Length;
      if (n < 2 || length <= 0.0)
        return st[0];
      if (length >= sl[n - 1])
        return st[n - 1];
      int lo = 0, hi = n - 1;
      while (hi - lo > 1)
      {
        int mid = (lo + hi) / 2;
        if (sl[mid] <= length) lo = mid; else hi = mid;
      }
      double dl = sl[lo + 1] - sl[lo];
      double f = dl > 0 ? (length - sl[lo]) / dl : 0.0;
      return st[lo] + f * (st[lo + 1] - st[lo]);
    }

    internal static double Clamp01(double x) => x < 0 ? 0 : (x > 1 ? 1 : x);

    /// <summary>Closest parameter on the sample segments, then refined on the exact curve.</summary>
    internal double ClosestParameter(Point3d p)
    {
      var st = SampleT; var sp = SampleP;
      int n = sp.Length;
      if (n == 1)
        return st[0];
      int best = 0; double bestF = 0, bestD = double.MaxValue;
      for (int i = 0; i + 1 < n; i++)
      {
        var v = sp[i + 1] - sp[i];
        double vv = v * v;
        double f = vv > 0 ? Clamp01(((p - sp[i]) * v) / vv) : 0.0;
        double d = (sp[i] + v * f).DistanceToSquared(p);
        if (d < bestD) { bestD = d; best = i; bestF = f; }
      }
      double t = st[best] + bestF * (st[best + 1] - st[best]);
      double a = st[Math.Max(best - 1, 0)], b = st[Math.Min(best + 2, n - 1)];
      double r = GoldenMin(x => Evaluate(x).DistanceToSquared(p), a, b);
      // Newton on g(x) = (C(x) - p) . C'(x)
      Func<double, double> g = x => (Evaluate(x) - p) * Derivative(x);
      double h = 1e-5 * Math.Max(b - a, 1e-12);
      for (int k = 0; k < 5 && r - h >= a && r + h <= b; k++)
      {
        double gp = (g(r + h) - g(r - h)) / (2 * h);
        if (!(gp > 0)) break;
        double next = Math.Max(a, Math.Min(b, r - g(r) / gp));
        if (Math.Abs(next - r) <= 1e-15 * (1 + Math.Abs(r))) break;
        r = next;
      }
      double dr = Evaluate(r).DistanceTo(p), dt = Evaluate(t).DistanceTo(p);
      return dt < dr - 1e-9 * (1 + dr) ? t : r;
    }

    internal static double GoldenMin(Func<double, double> f, double a, double b)
    {
      const double g = 0.6180339887498949;
      double c = b - g * (b - a), d = a + g * (b - a);
      double fc = f(c), fd = f(d);
      for (int k = 0; k < 60 && Math.Abs(b - a) > 1e-15 * (1 + Math.Abs(a)); k++)
      {
        if (fc < fd) { b = d; d = c; fd = fc; c = b - g * (b - a); fc = f(c); }
        else { a = c; c = d; fc = fd; d = a + g * (b - a); fd = f(d); }
      }
      return 0.5 * (a + b);
    }

    internal double Size
    {
      get
      {
        var bb = new BoundingBox(SampleP);
        return bb.IsValid ? bb.Diagonal.Length : 0.0;
      }
    }

    // ---- public API ------------------------------------------------------------------------------

    public Interval Domain
    {
      get => GetDomain();
      set
      {
        if (!value.IsIncreasing)
          return;
        SetDomain(value);
        Changed();
      }
    }

    /// <summary>
    /// Any curve that does not override this reports degree 3 here; in RhinoCommon, Degree gives
    /// the curve's own degree, for example 1 for a line.
    /// </summary>
    public virtual int Degree => 3;

    public virtual bool IsClosed
    {
      get
      {
        var sp = SampleP;
        if (sp.Length < 3)
          return false;
        return PointAtStart.DistanceTo(PointAtEnd) <= 1e-10 * Math.Max(1.0, Size) && GetLength() > 0;
      }
    }

    public Point3d PointAt(double t) => Evaluate(t);
    public Point3d PointAtStart => Evaluate(GetDomain().T0);
    public Point3d PointAtEnd => Evaluate(GetDomain().T1);

    public Vector3d TangentAt(double t)
    {
      var v = Derivative(t);
      v.Unitize();
      return v;
    }

    public Vector3d TangentAtStart => TangentAt(GetDomain().T0);
    public Vector3d TangentAtEnd => TangentAt(GetDomain().T1);

    /// <summary>Direction in which the unit tangent turns at t (zero where the curve is straight).</summary>
    internal Vector3d CurvatureDirection(double t)
    {
      var d = GetDomain();
      double h = 1e-4 * d.Length;
      double a = Math.Max(d.T0, t - h), b = Math.Min(d.T1, t + h);
      var tan = TangentAt(t);
      var k = TangentAt(b) - TangentAt(a);
      k = k - (k * tan) * tan;
      if (k.Length <= 1e-9)
        return Vector3d.Zero;
      k.Unitize();
      return k;
    }

    public bool FrameAt(double t, out Plane plane)
    {
      var o = Evaluate(t);
      var x = TangentAt(t);
      var y = CurvatureDirection(t);
      if (y.IsZero)
      {
        if (TryGetPlane(out var cp))
          y = Vector3d.CrossProduct(cp.ZAxis, x);
        else
          y.PerpendicularTo(x);
      }
      y.Unitize();
      plane = new Plane(o, x, y);
      return x.Length > 0;
    }

    /// <summary>Z along the tangent; X towards the curvature (or in the curve's plane where straight).</summary>
    public bool PerpendicularFrameAt(double t, out Plane plane)
    {
      var o = Evaluate(t);
      var z = TangentAt(t);
      var x = CurvatureDirection(t);
      if (x.IsZero)
      {
        if (TryGetPlane(out var cp))
          x = Vector3d.CrossProduct(cp.ZAxis, z);
        else
          x.PerpendicularTo(z);
      }
      x = x - (x * z) * z;
      x.Unitize();
      plane = new Plane(o, x, Vector3d.CrossProduct(z, x));
      return z.Length > 0;
    }

    /// <summary>Rotation-minimizing frames: the first is PerpendicularFrameAt, the others follow by reflection.</summary>
    public Plane[] GetPerpendicularFrames(IEnumerable<double> parameters)
    {
      var ts = parameters.ToArray();
      if (ts.Length == 0)
        return new Plane[0];
      Array.Sort(ts);
      var frames = new Plane[ts.Length];
      PerpendicularFrameAt(ts[0], out frames[0]);
      for (int i = 1; i < ts.Length; i++)
      {
        var prev = frames[i - 1];
        var o = Evaluate(ts[i]);
        var t1 = TangentAt(ts[i]);
        var v1 = o - prev.Origin;
        double c1 = v1 * v1;
        var r = prev.XAxis; var t0 = prev.ZAxis;
        if (c1 > 0)
        {
          r = r - (2.0 / c1) * (v1 * r) * v1;
          t0 = t0 - (2.0 / c1) * (v1 * t0) * v1;
        }
        var v2 = t1 - t0;
        double c2 = v2 * v2;
        if (c2 > 0)
          r = r - (2.0 / c2) * (v2 * r) * v2;
        r = r - (r * t1) * t1;
        r.Unitize();
        frames[i] = new Plane(o, r, Vector3d.CrossProduct(t1, r));
      }
      return frames;
    }

    public double GetLength()
    {
      // The length is the sum of the chord lengths between samples, so a curved stretch between
      // samples comes out short; a finely sampled arc, for example, measures slightly under its
      // true length. RhinoCommon measures the curve itself to a tolerance.
      var sl = SampleL;
      return sl[sl.Length - 1];
    }

    public double GetLength(Interval subdomain) => Math.Abs(LengthAt(subdomain.T1) - LengthAt(subdomain.T0));

    public bool LengthParameter(double segmentLength, out double t)
    {
      t = ParameterAtLength(segmentLength);
      return segmentLength >= -RhinoMath.ZeroTolerance && segmentLength <= GetLength() + 1e-9;
    }

    public bool NormalizedLengthParameter(double s, out double t)
    {
      t = ParameterAtLength(s * GetLength());
      return s >= -1e-12 && s <= 1 + 1e-12;
    }

    public double[] NormalizedLengthParameters(double[] s, double absoluteTolerance, double fractionalTolerance, Interval subdomain)
    {
      if (s == null)
        return null;
      // Both tolerance arguments are ignored, and the mapping uses the sampled lengths. In
      // RhinoCommon they control how accurately the arc-length parameters are solved.
      double l0 = LengthAt(subdomain.T0), l1 = LengthAt(subdomain.T1);
      return s.Select(x => ParameterAtLength(l0 + x * (l1 - l0))).ToArray();
    }

    public double[] NormalizedLengthParameters(double[] s, double absoluteTolerance) => NormalizedLengthParameters(s, absoluteTolerance, 1e-8, GetDomain());

    public Point3d PointAtLength(double length) => Evaluate(ParameterAtLength(length));
    public Point3d PointAtNormalizedLength(double length) => Evaluate(ParameterAtLength(length * GetLength()));

    /// <summary>Parameters of segmentCount equal-length pieces, the start only when includeEnds; a closed curve gives no
    /// point at its end.</summary>
    public double[] DivideByCount(int segmentCount, bool includeEnds)
    {
      if (segmentCount < 1)
        return null;
      double len = GetLength();
      bool closed = IsClosed;
      var list = new List<double>();
      for (int i = 0; i <= segmentCount; i++)
      {
        if (!includeEnds && (i == 0 || i == segmentCount))
          continue;
        if (closed && i == segmentCount)
          continue;
        list.Add(i == 0 ? GetDomain().T0 : (i == segmentCount ? GetDomain().T1 : ParameterAtLength(len * i / segmentCount)));
      }
      return list.ToArray();
    }

    public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
    {
      var t = DivideByCount(segmentCount, includeEnds);
      points = t?.Select(Evaluate).ToArray();
      return t;
    }

    /// <summary>Parameters every segmentLength along the curve (the start when includeEnds).</summary>
    public double[] DivideByLength(double segmentLength, bool includeEnds)
    {
      double len = GetLength();
      if (!(segmentLength > 0) || segmentLength > len + 1e-12)
        return null;
      var list = new List<double>();
      if (includeEnds)
        list.Add(GetDomain().T0);
      int count = (int)Math.Floor(len / segmentLength + 1e-9);
      for (int i = 1; i <= count; i++)
      {
        double l = i * segmentLength;
        if (l >= len - 1e-9 * Math.Max(1, len))
        {
          if (includeEnds && !IsClosed)
            list.Add(GetDomain().T1);
          break;
        }
        list.Add(ParameterAtLength(l));
      }
      return list.ToArray();
    }

    public double[] DivideByLength(double segmentLength, bool includeEnds, out Point3d[] points)
    {
      var t = DivideByLength(segmentLength, includeEnds);
      points = t?.Select(Evaluate).ToArray();
      return t;
    }

    /// <summary>Points with the given straight distance between neighbours, from the start.</summary>
    public Point3d[] DivideEquidistant(double distance)
    {
      if (!(distance > 0))
        return null;
      var sp = (Point3d[])SampleP.Clone();
      var result = new List<Point3d> { sp[0] };
      var c = sp[0];
      double r2 = distance * distance;
      int i = 0;
      while (i + 1 < sp.Length)
      {
        if (sp[i + 1].DistanceToSquared(c) < r2) { i++; continue; }
        // point on segment [i, i+1] at distance from c, beyond the current position
        var a = sp[i]; var v = sp[i + 1] - a;
        double A = v * v, B = 2 * ((a - c) * v), C = (a - c) * (a - c) - r2;
        double disc = B * B - 4 * A * C;
        if (A <= 0 || disc < 0) { i++; continue; }
        double f = (-B + Math.Sqrt(disc)) / (2 * A);
        c = a + v * Clamp01(f);
        result.Add(c);
        sp[i] = c;     // walk on from the new point
      }
      return result.ToArray();
    }

    public bool ClosestPoint(Point3d testPoint, out double t)
    {
      t = ClosestParameter(testPoint);
      return true;
    }

    public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
    {
      t = ClosestParameter(testPoint);
      if (maximumDistance > 0 && Evaluate(t).DistanceTo(testPoint) > maximumDistance)
        return false;
      return true;
    }

    public bool ClosestPoints(Curve otherCurve, out Point3d pointOnThisCurve, out Point3d pointOnOtherCurve)
    {
      pointOnThisCurve = Point3d.Unset;
      pointOnOtherCurve = Point3d.Unset;
      if (otherCurve == null)
        return false;
      var a = SampleP; var b = otherCurve.SampleP;
      double best = double.MaxValue;
      for (int i = 0; i + 1 < a.Length || (a.Length == 1 && i == 0); i++)
      {
        var a0 = a[i]; var a1 = a.Length > 1 ? a[i + 1] : a[i];
        for (int j = 0; j + 1 < b.Length || (b.Length == 1 && j == 0); j++)
        {
          var b0 = b[j]; var b1 = b.Length > 1 ? b[j + 1] : b[j];
          SegmentSegment(a0, a1, b0, b1, out double s, out double u);
          var pa = a0 + (a1 - a0) * s; var pb = b0 + (b1 - b0) * u;
          double d = pa.DistanceToSquared(pb);
          if (d < best) { best = d; pointOnThisCurve = pa; pointOnOtherCurve = pb; }
        }
      }
      // refine on the exact curves
      for (int k = 0; k < 4; k++)
      {
        pointOnThisCurve = Evaluate(ClosestParameter(pointOnOtherCurve));
        pointOnOtherCurve = otherCurve.Evaluate(otherCurve.ClosestParameter(pointOnThisCurve));
      }
      return true;
    }

    /// <summary>Closest points between segments [a0,a1] and [b0,b1], as fractions s and u.</summary>
    internal static void SegmentSegment(Point3d a0, Point3d a1, Point3d b0, Point3d b1, out double s, out double u)
    {
      var d1 = a1 - a0; var d2 = b1 - b0; var r = a0 - b0;
      double a = d1 * d1, e = d2 * d2, f = d2 * r;
      if (a <= 1e-300 && e <= 1e-300) { s = u = 0; return; }
      if (a <= 1e-300) { s = 0; u = Clamp01(f / e); return; }
      double c = d1 * r;
      if (e <= 1e-300) { u = 0; s = Clamp01(-c / a); return; }
      double b = d1 * d2, den = a * e - b * b;
      s = den > 1e-300 * a * e ? Clamp01((b * f - c * e) / den) : 0.0;
      u = (b * s + f) / e;
      if (u < 0) { u = 0; s = Clamp01(-c / a); }
      else if (u > 1) { u = 1; s = Clamp01((b - c) / a); }
    }

    public Curve[] Split(double t) => Split(new[] { t });

    public Curve[] Split(IEnumerable<double> t)
    {
      var d = GetDomain();
      double eps = 1e-10 * Math.Max(1.0, Math.Abs(d.Length));
      var cuts = t.Where(x => x > d.T0 + eps && x < d.T1 - eps).OrderBy(x => x).ToList();
      if (cuts.Count == 0)
        return new Curve[0];
      var bounds = new List<double> { d.T0 };
      foreach (var c in cuts)
        if (c - bounds[bounds.Count - 1] > eps)
          bounds.Add(c);
      bounds.Add(d.T1);
      var pieces = new List<Curve>();
      for (int i = 0; i + 1 < bounds.Count; i++)
      {
        var piece = TrimCore(bounds[i], bounds[i + 1]);
        if (piece != null)
          pieces.Add(piece);
      }
      return pieces.ToArray();
    }

    public Curve Trim(Interval domain) => Trim(domain.T0, domain.T1);

    /// <summary>The piece between t0 and t1; on a closed curve t0 &gt; t1 runs across the seam.</summary>
    public Curve Trim(double t0, double t1)
    {
      var d = GetDomain();
      t0 = Math.Max(d.T0, Math.Min(d.T1, t0));
      t1 = Math.Max(d.T0, Math.Min(d.T1, t1));
      double eps = 1e-12 * Math.Max(1.0, Math.Abs(d.Length));
      if (Math.Abs(t1 - t0) <= eps)
        return null;
      if (t0 < t1)
        return TrimCore(t0, t1);
      if (!IsClosed)
        return null;
      var poly = new PolyCurve();
      if (d.T1 - t0 > eps) poly.Append(TrimCore(t0, d.T1));
      if (t1 - d.T0 > eps) poly.Append(TrimCore(d.T0, t1));
      return poly.SegmentCount == 1 ? poly.SegmentCurve(0) : poly;
    }

    public Curve Extend(CurveEnd side, double length, CurveExtensionStyle style)
    {
      // The style argument is never read: each extension is a straight line along the end tangent.
      // RhinoCommon also builds arc and smooth extensions for CurveExtensionStyle.Arc and Smooth.
      if (side == CurveEnd.None || length <= 0 || IsClosed)
        return side == CurveEnd.None ? DuplicateCurve() : null;
      var parts = new List<Curve>();
      if (side == CurveEnd.Start || side == CurveEnd.Both)
        parts.Add(new LineCurve(PointAtStart - TangentAtStart * length, PointAtStart));
      parts.Add(DuplicateCurve());
      if (side == CurveEnd.End || side == CurveEnd.Both)
        parts.Add(new LineCurve(PointAtEnd, PointAtEnd + TangentAtEnd * length));
      var poly = new PolyCurve();
      foreach (var c in parts)
        poly.Append(c);
      return poly;
    }

    /// <summary>Reverses the curve's direction; its domain [a, b] becomes [-b, -a], as in Rhino.</summary>
    public bool Reverse()
    {
      var d = GetDomain();
      bool rc = ReverseCore();
      if (rc)
        SetDomain(new Interval(-d.T1, -d.T0));
      Changed();
      return rc;
    }

    public Curve DuplicateCurve() => Copy();

    public override GeometryBase Duplicate() => Copy();

    /// <summary>
    /// The accurate flag is ignored, and the box spans only the sample points, so a bulge between
    /// samples may stick out of it. RhinoCommon's box encloses the whole curve either way.
    /// </summary>
    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(SampleP);

    public virtual Curve[] DuplicateSegments() => new[] { DuplicateCurve() };

    public abstract NurbsCurve ToNurbsCurve();

    public NurbsCurve ToNurbsCurve(Interval subdomain) => Trim(subdomain)?.ToNurbsCurve();

    public PolylineCurve ToPolyline(int mainSegmentCount, int subSegmentCount, double maxAngleRadians, double maxChordLengthRatio,
      double maxAspectRatio, double tolerance, double minEdgeLength, double maxEdgeLength, bool keepStartPoint)
    {
      // The angle, ratio, tolerance, edge-length and keepStartPoint arguments are all ignored. The
      // result is either evenly spaced in parameter or made of the cached samples, while
      // RhinoCommon refines the polyline until those limits hold.
      var pts = mainSegmentCount > 0 ? UniformParameters(mainSegmentCount * Math.Max(1, subSegmentCount)).Select(Evaluate) : SampleP;
      return new PolylineCurve(pts);
    }

    /// <summary>Plain: no simplification is made; returns null as RhinoCommon does when nothing is simplified.</summary>
    public Curve Simplify(CurveSimplifyOptions options, double distanceTolerance, double angleToleranceRadians) => null;

    public bool MakeClosed(double tolerance)
    {
      if (IsClosed)
        return true;
      if (tolerance > 0 && PointAtStart.DistanceTo(PointAtEnd) > tolerance)
        return false;
      bool rc = SetEndPointCore(PointAtStart);
      Changed();
      return rc;
    }

    internal virtual bool SetStartPointCore(Point3d p) => false;
    internal virtual bool SetEndPointCore(Point3d p) => false;

    public bool SetStartPoint(Point3d point) { bool rc = SetStartPointCore(point); Changed(); return rc; }
    public bool SetEndPoint(Point3d point) { bool rc = SetEndPointCore(point); Changed(); return rc; }

    /// <summary>Moves the start of a closed curve to t; the domain becomes [t, t + old length].</summary>
    public bool ChangeClosedCurveSeam(double t)
    {
      if (!IsClosed)
        return false;
      var d = GetDomain();
      if (t <= d.T0 || t >= d.T1)
        return true;
      bool rc = ChangeSeamCore(t);
      Changed();
      if (rc)
      {
        SetDomain(new Interval(t, t + d.Length));
        Changed();
      }
      return rc;
    }

    internal abstract bool ChangeSeamCore(double t);

    public bool IsPlanar() => IsPlanar(RhinoMath.ZeroTolerance);

    public bool IsPlanar(double tolerance) => TryGetPlane(out _, tolerance);

    public bool TryGetPlane(out Plane plane) => TryGetPlane(out plane, RhinoMath.ZeroTolerance);

    /// <summary>A plane through the start holding all samples (Newell normal; a straight curve gets any plane holding it).</summary>
    public virtual bool TryGetPlane(out Plane plane, double tolerance)
    {
      var sp = SampleP;
      plane = Plane.Unset;
      if (sp.Length < 2)
        return false;
      var n = Newell(sp);
      var o = sp[0];
      if (n.Length <= 1e-12 * Math.Max(1, Size * Size))
      {
        var dir = sp[sp.Length - 1] - o;
        Point3d far = o; double best = 0;
        foreach (var p in sp)
        {
          var dd = o.DistanceToSquared(p);
          if (dd > best) { best = dd; far = p; }
        }
        if (dir.IsTiny()) dir = far - o;
        if (dir.IsTiny())
          return false;
        n = Vector3d.Zero;
        double bestD = 0;
        foreach (var p in sp)
        {
          var c = Vector3d.CrossProduct(dir, p - o);
          if (c.Length > bestD) { bestD = c.Length; n = c; }
        }
        if (bestD <= 1e-12 * Math.Max(1, dir.Length * dir.Length))
        {
          n.PerpendicularTo(dir);
          n.Unitize();
          var x = dir; x.Unitize();
          plane = new Plane(o, x, Vector3d.CrossProduct(n, x));
          return true;
        }
      }
      n.Unitize();
      plane = new Plane(o, n);
      double tol = Math.Max(tolerance, 1e-9 * Math.Max(1, Size));
      foreach (var p in sp)
        if (Math.Abs((p - o) * n) > tol)
        {
          plane = Plane.Unset;
          return false;
        }
      return true;
    }

    internal static Vector3d Newell(IList<Point3d> pts)
    {
      double x = 0, y = 0, z = 0;
      int n = pts.Count;
      var c = pts[0];
      for (int i = 0; i < n; i++)
      {
        var a = pts[i] - c; var b = pts[(i + 1) % n] - c;
        x += (a.Y - b.Y) * (a.Z + b.Z);
        y += (a.Z - b.Z) * (a.X + b.X);
        z += (a.X - b.X) * (a.Y + b.Y);
      }
      return new Vector3d(x, y, z);
    }

    /// <summary>Signed area of the samples in the plane's coordinates.</summary>
    internal double SignedArea(Plane plane)
    {
      var sp = SampleP;
      double area = 0;
      for (int i = 0; i < sp.Length; i++)
      {
        plane.ClosestParameter(sp[i], out double x0, out double y0);
        plane.ClosestParameter(sp[(i + 1) % sp.Length], out double x1, out double y1);
        area += x0 * y1 - x1 * y0;
      }
      return 0.5 * area;
    }

    public CurveOrientation ClosedCurveOrientation() => ClosedCurveOrientation(Plane.WorldXY);

    public CurveOrientation ClosedCurveOrientation(Vector3d upDirection) => ClosedCurveOrientation(new Plane(Point3d.Origin, upDirection));

    public CurveOrientation ClosedCurveOrientation(Plane plane)
    {
      if (!IsClosed)
        return CurveOrientation.Undefined;
      double a = SignedArea(plane);
      if (a > 0) return CurveOrientation.CounterClockwise;
      if (a < 0) return CurveOrientation.Clockwise;
      return CurveOrientation.Undefined;
    }

    /// <summary>In the curve's plane (world XY if it has none).</summary>
    public PointContainment Contains(Point3d testPoint)
    {
      if (!TryGetPlane(out var plane))
        plane = Plane.WorldXY;
      return Contains(testPoint, plane, RhinoMath.SqrtEpsilon);
    }

    public PointContainment Contains(Point3d testPoint, Plane plane) => Contains(testPoint, plane, RhinoMath.SqrtEpsilon);

    /// <summary>Winding number of the samples around the point, all projected to the plane.</summary>
    public PointContainment Contains(Point3d testPoint, Plane plane, double tolerance)
    {
      if (!IsClosed)
        return PointContainment.Unset;
      var sp = SampleP;
      plane.ClosestParameter(testPoint, out double px, out double py);
      int n = sp.Length;
      var xs = new double[n]; var ys = new double[n];
      for (int i = 0; i < n; i++)
      {
        plane.ClosestParameter(sp[i], out xs[i], out ys[i]);
      }
      double tol = Math.Max(tolerance, 1e-12);
      int winding = 0;
      for (int i = 0; i + 1 < n; i++)
      {
        double x0 = xs[i], y0 = ys[i], x1 = xs[i + 1], y1 = ys[i + 1];
        double dx = x1 - x0, dy = y1 - y0, l2 = dx * dx + dy * dy;
        double f = l2 > 0 ? Clamp01(((px - x0) * dx + (py - y0) * dy) / l2) : 0;
        double ex = x0 + f * dx - px, ey = y0 + f * dy - py;
        if (ex * ex + ey * ey <= tol * tol)
          return PointContainment.Coincident;
        if (y0 <= py)
        {
          if (y1 > py && dx * (py - y0) - (px - x0) * dy > 0) winding++;
        }
        else if (y1 <= py && dx * (py - y0) - (px - x0) * dy < 0) winding--;
      }
      return winding != 0 ? PointContainment.Inside : PointContainment.Outside;
    }

    public bool IsArc() => IsArc(RhinoMath.ZeroTolerance);

    /// <summary>True when every sample lies on the circle through start, middle and end.</summary>
    public virtual bool IsArc(double tolerance)
    {
      var d = GetDomain();
      var c = new Circle(PointAtStart, Evaluate(d.Mid), PointAtEnd);
      if (IsClosed)
        c = new Circle(PointAtStart, Evaluate(d.ParameterAt(1.0 / 3)), Evaluate(d.ParameterAt(2.0 / 3)));
      if (!c.IsValid)
        return false;
      double tol = Math.Max(tolerance, 1e-9 * Math.Max(1, c.Radius));
      foreach (var p in SampleP)
        if (Math.Abs(p.DistanceTo(c.Center) - c.Radius) > tol || Math.Abs((p - c.Center) * c.Normal) > tol)
          return false;
      return true;
    }

    /// <summary>
    /// The base answers false for any curve that does not override it. RhinoCommon checks the shape
    /// instead, so a degree-1 NURBS curve, for example, counts as a polyline.
    /// </summary>
    public virtual bool IsPolyline() => false;

    /// <summary>
    /// As with IsPolyline, the base never yields a polyline here, while RhinoCommon returns one for
    /// any curve that has the form of a polyline.
    /// </summary>
    public virtual bool TryGetPolyline(out Polyline polyline)
    {
      polyline = null;
      return false;
    }

    public override bool IsValid
    {
      get
      {
        var d = GetDomain();
        return d.IsValid && d.T0 < d.T1 && SampleP.All(p => p.IsValid);
      }
    }
  }
}
