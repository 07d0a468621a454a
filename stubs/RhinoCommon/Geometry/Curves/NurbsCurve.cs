// RhinoCommon stand-in: Rhino.Geometry.NurbsCurve (clamped, evaluated by de Boor), ControlPoint and the point/knot lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  /// <summary>Knots as RhinoCommon keeps them: pointCount + degree - 1 values (no end knots beyond the clamp).</summary>
  [Serializable]
  public partial class NurbsCurve : Curve
  {
    internal int m_degree;
    internal Point3d[] m_cv;     // Euclidean locations
    internal double[] m_w;       // weights (all 1 when not rational)
    internal double[] m_knots;
    internal bool m_rational;

    internal NurbsCurve(int degree, Point3d[] points, double[] weights, double[] knots)
    {
      m_degree = degree;
      m_cv = points;
      m_rational = weights != null && weights.Any(w => w != 1.0);
      m_w = weights ?? Enumerable.Repeat(1.0, points.Length).ToArray();
      m_knots = knots ?? UniformKnots(degree, points.Length);
    }

    public NurbsCurve(NurbsCurve other)
    {
      m_degree = other.m_degree;
      m_cv = (Point3d[])other.m_cv.Clone();
      m_w = (double[])other.m_w.Clone();
      m_knots = (double[])other.m_knots.Clone();
      m_rational = other.m_rational;
    }

    public NurbsCurve(int degree, int pointCount) : this(3, false, degree + 1, pointCount) { }

    /// <summary>
    /// The dimension argument is ignored in this stub, so every curve is 3-D; RhinoCommon builds a
    /// curve of the given dimension.
    /// </summary>
    public NurbsCurve(int dimension, bool rational, int order, int pointCount)
      : this(order - 1, new Point3d[pointCount], null, UniformKnots(order - 1, pointCount))
    {
      m_rational = rational;
    }

    /// <summary>Clamped knots 0,..,0,1,2,..,n-p,..,n-p.</summary>
    internal static double[] UniformKnots(int degree, int pointCount)
    {
      var k = new double[Math.Max(0, pointCount + degree - 1)];
      for (int i = 0; i < k.Length; i++)
        k[i] = Math.Min(Math.Max(i - degree + 1, 0), pointCount - degree);
      return k;
    }

    public int Order => m_degree + 1;
    public override int Degree => m_degree;
    public bool IsRational => m_rational;
    public NurbsCurvePointList Points => new NurbsCurvePointList(this);
    public NurbsCurveKnotList Knots => new NurbsCurveKnotList(this);
    public int SpanCount => m_knots.Distinct().Count() - 1;

    double[] FullKnots()
    {
      var u = new double[m_knots.Length + 2];
      u[0] = m_knots[0];
      Array.Copy(m_knots, 0, u, 1, m_knots.Length);
      u[u.Length - 1] = m_knots[m_knots.Length - 1];
      return u;
    }

    double[][] Homogeneous()
    {
      var h = new double[m_cv.Length][];
      for (int i = 0; i < m_cv.Length; i++)
      {
        double w = m_w[i];
        h[i] = new[] { m_cv[i].X * w, m_cv[i].Y * w, m_cv[i].Z * w, w };
      }
      return h;
    }

    void SetHomogeneous(double[][] h)
    {
      m_cv = new Point3d[h.Length];
      m_w = new double[h.Length];
      for (int i = 0; i < h.Length; i++)
      {
        double w = h[i][3];
        m_w[i] = w;
        m_cv[i] = w != 0 ? new Point3d(h[i][0] / w, h[i][1] / w, h[i][2] / w) : new Point3d(h[i][0], h[i][1], h[i][2]);
      }
    }

    static int FindSpan(double[] u, int n, int p, double t)
    {
      if (t >= u[n]) return n - 1;
      if (t <= u[p]) return p;
      int lo = p, hi = n;
      while (hi - lo > 1)
      {
        int mid = (lo + hi) / 2;
        if (u[mid] <= t) lo = mid; else hi = mid;
      }
      return lo;
    }

    internal override Point3d Evaluate(double t)
    {
      int n = m_cv.Length, p = m_degree;
      if (n == 0) return Point3d.Unset;
      if (p < 1 || n <= p) return m_cv[0];
      var u = FullKnots();
      int k = FindSpan(u, n, p, t);
      var d = new double[p + 1, 4];
      for (int j = 0; j <= p; j++)
      {
        var c = m_cv[j + k - p]; double w = m_w[j + k - p];
        d[j, 0] = c.X * w; d[j, 1] = c.Y * w; d[j, 2] = c.Z * w; d[j, 3] = w;
      }
      for (int r = 1; r <= p; r++)
        for (int j = p; j >= r; j--)
        {
          double den = u[j + 1 + k - r] - u[j + k - p];
          double a = den != 0 ? (t - u[j + k - p]) / den : 0.0;
          for (int c = 0; c < 4; c++)
            d[j, c] = (1 - a) * d[j - 1, c] + a * d[j, c];
        }
      double ww = d[p, 3] != 0 ? d[p, 3] : 1.0;
      return new Point3d(d[p, 0] / ww, d[p, 1] / ww, d[p, 2] / ww);
    }

    internal override double[] SampleParameters()
    {
      var d = GetDomain();
      var breaks = m_knots.Where(k => k >= d.T0 && k <= d.T1).Distinct().OrderBy(k => k).ToList();
      if (breaks.Count < 2)
        return new[] { d.T0, d.T1 };
      int spans = breaks.Count - 1;
      int per = m_degree <= 1 ? 1 : Math.Max(8, Math.Min(64, 8192 / spans));
      var list = new List<double>();
      for (int i = 0; i < spans; i++)
        for (int j = 0; j < per; j++)
          list.Add(breaks[i] + (breaks[i + 1] - breaks[i]) * j / per);
      list.Add(breaks[spans]);
      return list.ToArray();
    }

    internal override Interval GetDomain()
    {
      if (m_knots.Length < 2 || m_degree < 1) return new Interval(0, 1);
      return new Interval(m_knots[m_degree - 1], m_knots[m_cv.Length - 1]);
    }

    internal override void SetDomain(Interval domain)
    {
      var d = GetDomain();
      for (int i = 0; i < m_knots.Length; i++)
        m_knots[i] = domain.ParameterAt(d.NormalizedParameterAt(m_knots[i]));
    }

    internal override Curve Copy() => new NurbsCurve(this);

    internal override bool ReverseCore()
    {
      Array.Reverse(m_cv);
      Array.Reverse(m_w);
      var d = GetDomain();
      m_knots = m_knots.Select(k => d.T0 + d.T1 - k).Reverse().ToArray();
      return true;
    }

    /// <summary>Inserts t until its multiplicity is the degree (Boehm's algorithm).</summary>
    internal void InsertKnotFull(double t)
    {
      int p = m_degree;
      double eps = 1e-12 * Math.Max(1.0, Math.Abs(GetDomain().Length));
      for (int i = 0; i < m_knots.Length; i++)
        if (Math.Abs(m_knots[i] - t) <= eps) t = m_knots[i];
      int mult = m_knots.Count(k => k == t);
      for (int r = mult; r < p; r++)
      {
        var u = FullKnots();
        int n = m_cv.Length;
        int k = FindSpan(u, n, p, t);
        var P = Homogeneous();
        var Q = new double[n + 1][];
        for (int i = 0; i <= n; i++)
        {
          if (i <= k - p) Q[i] = P[i];
          else if (i >= k + 1) Q[i] = P[i - 1];
          else
          {
            double den = u[i + p] - u[i];
            double a = den != 0 ? (t - u[i]) / den : 0.0;
            Q[i] = new double[4];
            for (int c = 0; c < 4; c++)
              Q[i][c] = a * P[i][c] + (1 - a) * P[i - 1][c];
          }
        }
        var knots = m_knots.ToList();
        int at = knots.FindIndex(x => x > t);
        if (at < 0) at = knots.Count;
        knots.Insert(at, t);
        m_knots = knots.ToArray();
        SetHomogeneous(Q);
      }
    }

    /// <summary>The parts before and after t (either may be null at the ends).</summary>
    internal void SplitAt(double t, out NurbsCurve left, out NurbsCurve right)
    {
      var d = GetDomain();
      if (t <= d.T0) { left = null; right = new NurbsCurve(this); return; }
      if (t >= d.T1) { left = new NurbsCurve(this); right = null; return; }
      var c = new NurbsCurve(this);
      c.InsertKnotFull(t);
      t = c.m_knots.OrderBy(k => Math.Abs(k - t)).First();
      int p = m_degree;
      var lk = c.m_knots.Where(k => k <= t).ToArray();
      var rk = c.m_knots.Where(k => k >= t).ToArray();
      int ln = lk.Length - p + 1, rn = rk.Length - p + 1;
      left = new NurbsCurve(p, c.m_cv.Take(ln).ToArray(), c.m_w.Take(ln).ToArray(), lk) { m_rational = m_rational };
      right = new NurbsCurve(p, c.m_cv.Skip(c.m_cv.Length - rn).ToArray(), c.m_w.Skip(c.m_cv.Length - rn).ToArray(), rk) { m_rational = m_rational };
    }

    internal override Curve TrimCore(double t0, double t1)
    {
      SplitAt(t0, out _, out var right);
      if (right == null) return null;
      right.SplitAt(t1, out var left, out _);
      return left;
    }

    internal override bool ChangeSeamCore(double t)
    {
      var d = GetDomain();
      SplitAt(t, out var left, out var right);
      if (left == null || right == null)
        return false;
      var joined = Join(new List<NurbsCurve> { right, left });
      m_cv = joined.m_cv; m_w = joined.m_w; m_knots = joined.m_knots;
      return true;
    }

    /// <summary>Joins clamped curves of one degree end to start; weights of each next curve are scaled to meet.</summary>
    internal static NurbsCurve Join(List<NurbsCurve> parts)
    {
      int p = parts[0].m_degree;
      var cv = new List<Point3d>(parts[0].m_cv);
      var w = new List<double>(parts[0].m_w);
      var knots = new List<double>(parts[0].m_knots);
      bool rational = parts[0].m_rational;
      for (int i = 1; i < parts.Count; i++)
      {
        var c = parts[i];
        double scale = c.m_w[0] != 0 ? w[w.Count - 1] / c.m_w[0] : 1.0;
        double shift = knots[knots.Count - 1] - c.m_knots[0];
        cv.AddRange(c.m_cv.Skip(1));
        w.AddRange(c.m_w.Skip(1).Select(x => x * scale));
        knots.AddRange(c.m_knots.Skip(p).Select(x => x + shift));
        rational |= c.m_rational;
      }
      return new NurbsCurve(p, cv.ToArray(), w.ToArray(), knots.ToArray()) { m_rational = rational };
    }

    /// <summary>The same curve with degree raised to the given one (Bezier pieces elevated one step at a time).</summary>
    internal NurbsCurve ElevatedTo(int degree)
    {
      if (degree <= m_degree)
        return new NurbsCurve(this);
      var c = new NurbsCurve(this);
      int p = m_degree;
      foreach (var k in m_knots.Distinct().ToList())
        if (k > GetDomain().T0 && k < GetDomain().T1)
          c.InsertKnotFull(k);
      var breaks = c.m_knots.Distinct().OrderBy(x => x).ToList();
      var H = c.Homogeneous();
      var cvs = new List<double[]>();
      var knots = new List<double>();
      for (int s = 0; s + 1 < breaks.Count; s++)
      {
        var bez = new List<double[]>();
        for (int i = 0; i <= p; i++) bez.Add(H[s * p + i]);
        for (int q = p; q < degree; q++)
        {
          var nb = new List<double[]> { bez[0] };
          for (int i = 1; i <= q; i++)
          {
            double a = i / (double)(q + 1);
            var v = new double[4];
            for (int j = 0; j < 4; j++) v[j] = a * bez[i - 1][j] + (1 - a) * bez[i][j];
            nb.Add(v);
          }
          nb.Add(bez[q]);
          bez = nb;
        }
        cvs.AddRange(s == 0 ? bez : bez.Skip(1));
        for (int i = 0; i < degree; i++) knots.Add(breaks[s]);
      }
      for (int i = 0; i < degree; i++) knots.Add(breaks[breaks.Count - 1]);
      var r = new NurbsCurve(degree, new Point3d[0], new double[0], knots.ToArray()) { m_rational = m_rational };
      r.SetHomogeneous(cvs.ToArray());
      return r;
    }

    internal override bool SetStartPointCore(Point3d p) { if (m_cv.Length == 0) return false; m_cv[0] = p; return true; }
    internal override bool SetEndPointCore(Point3d p) { if (m_cv.Length == 0) return false; m_cv[m_cv.Length - 1] = p; return true; }

    public override bool IsPolyline() => m_degree == 1;

    public override bool TryGetPolyline(out Polyline polyline)
    {
      polyline = m_degree == 1 ? new Polyline(m_cv) : null;
      return polyline != null;
    }

    /// <summary>Points on the curve at the Greville abscissae (the knot averages).</summary>
    public Point3dList GrevillePoints()
    {
      var list = new Point3dList();
      for (int i = 0; i < m_cv.Length; i++)
      {
        double s = 0;
        for (int j = 0; j < m_degree; j++)
          s += m_knots[Math.Min(i + j, m_knots.Length - 1)];
        list.Add(Evaluate(s / Math.Max(1, m_degree)));
      }
      return list;
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < m_cv.Length; i++)
        m_cv[i] = xform * m_cv[i];
      Changed();
      return true;
    }

    public override NurbsCurve ToNurbsCurve() => new NurbsCurve(this);

    public override Curve[] DuplicateSegments() => new Curve[] { DuplicateCurve() };
  }

  [Serializable]
  public partial struct ControlPoint
  {
    Point3d m_location;
    double m_weight;

    public ControlPoint(Point3d pt) { m_location = pt; m_weight = 1.0; }
    public ControlPoint(Point3d euclideanPt, double weight) { m_location = euclideanPt; m_weight = weight; }
    public ControlPoint(double x, double y, double z) : this(new Point3d(x, y, z)) { }
    public ControlPoint(double x, double y, double z, double weight) : this(new Point4d(x, y, z, weight)) { }

    /// <summary>Homogeneous: the location is (x/w, y/w, z/w).</summary>
    public ControlPoint(Point4d pt)
    {
      double w = pt.W != 0 ? pt.W : 1.0;
      m_location = new Point3d(pt.X / w, pt.Y / w, pt.Z / w);
      m_weight = pt.W;
    }

    public static ControlPoint Unset => new ControlPoint(Point3d.Unset, RhinoMath.UnsetValue);

    public Point3d Location { get => m_location; set => m_location = value; }
    public double Weight { get => m_weight; set => m_weight = value; }
    public double X { get => m_location.X; set => m_location.X = value; }
    public double Y { get => m_location.Y; set => m_location.Y = value; }
    public double Z { get => m_location.Z; set => m_location.Z = value; }
  }
}

namespace Rhino.Geometry.Collections
{
  public partial class NurbsCurvePointList : IEnumerable<ControlPoint>
  {
    readonly NurbsCurve m_curve;

    internal NurbsCurvePointList(NurbsCurve curve) { m_curve = curve; }

    public int Count => m_curve.m_cv.Length;

    public ControlPoint this[int index]
    {
      get => new ControlPoint(m_curve.m_cv[index], m_curve.m_w[index]);
      set => SetPoint(index, value.Location, value.Weight);
    }

    public bool SetPoint(int index, Point3d point) => SetPoint(index, point, 1.0);

    public bool SetPoint(int index, Point3d point, double weight)
    {
      if (index < 0 || index >= Count)
        return false;
      m_curve.m_cv[index] = point;
      m_curve.m_w[index] = weight;
      if (weight != 1.0) m_curve.m_rational = true;
      m_curve.Changed();
      return true;
    }

    public bool SetPoint(int index, Point4d point) => SetPoint(index, new ControlPoint(point).Location, point.W);

    public bool SetWeight(int index, double weight) => SetPoint(index, m_curve.m_cv[index], weight);

    public double GetWeight(int index) => m_curve.m_w[index];

    public bool GetPoint(int index, out Point3d point)
    {
      point = m_curve.m_cv[index];
      return true;
    }

    public Polyline ControlPolygon() => new Polyline(m_curve.m_cv);

    public IEnumerator<ControlPoint> GetEnumerator()
    {
      for (int i = 0; i < Count; i++)
        yield return this[i];
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public partial class NurbsCurveKnotList : IEnumerable<double>
  {
    readonly NurbsCurve m_curve;

    internal NurbsCurveKnotList(NurbsCurve curve) { m_curve = curve; }

    public int Count => m_curve.m_knots.Length;

    public double this[int index]
    {
      get => m_curve.m_knots[index];
      set { m_curve.m_knots[index] = value; m_curve.Changed(); }
    }

    public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)m_curve.m_knots).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
