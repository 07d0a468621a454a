// RhinoCommon stand-in: Rhino.Geometry.Curve's makers (interpolate, control points, join, blend, rebuild, offset, pull, regions).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Intersect;

namespace Rhino.Geometry
{
  public abstract partial class Curve
  {
    public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree)
      => CreateInterpolatedCurve(points, degree, CurveKnotStyle.Uniform, Vector3d.Unset, Vector3d.Unset);

    public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree, CurveKnotStyle knots)
      => CreateInterpolatedCurve(points, degree, knots, Vector3d.Unset, Vector3d.Unset);

    /// <summary>A clamped curve through the points (tangents Unset are left free).</summary>
    public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree, CurveKnotStyle knots, Vector3d startTangent, Vector3d endTangent)
      => Interpolate(points?.ToList(), degree, knots, startTangent, endTangent);

    internal static NurbsCurve Interpolate(List<Point3d> input, int degree, CurveKnotStyle style, Vector3d startTangent, Vector3d endTangent)
    {
      if (input == null || degree < 1)
        return null;
      var q = new List<Point3d>();
      foreach (var pt in input)
        if (q.Count == 0 || q[q.Count - 1].DistanceTo(pt) > RhinoMath.ZeroTolerance)
          q.Add(pt);
      int m = q.Count;
      if (m < 2)
        return null;
      var u = new double[m];
      for (int k = 1; k < m; k++)
      {
        double d = q[k].DistanceTo(q[k - 1]);
        // The knot style only sets the parameter spacing, and each periodic style is read like its
        // open one, so the result is always an open, clamped curve; Rhino instead makes a closed
        // periodic curve when a periodic style is given.
        if (style == CurveKnotStyle.Chord || style == CurveKnotStyle.ChordPeriodic) u[k] = u[k - 1] + d;
        else if (style == CurveKnotStyle.ChordSquareRoot || style == CurveKnotStyle.ChordSquareRootPeriodic) u[k] = u[k - 1] + Math.Sqrt(d);
        else u[k] = k;
      }
      bool hs = startTangent.IsValid && !startTangent.IsTiny();
      bool he = endTangent.IsValid && !endTangent.IsTiny();
      int n = m + (hs ? 1 : 0) + (he ? 1 : 0);
      int p = Math.Min(degree, n - 1);
      var ext = new List<double>();
      if (hs) ext.Add(u[0]);
      ext.AddRange(u);
      if (he) ext.Add(u[m - 1]);
      var U = new double[n + p + 1];
      for (int i = 0; i <= p; i++) { U[i] = u[0]; U[n + i] = u[m - 1]; }
      for (int j = 1; j <= n - p - 1; j++)
      {
        double s = 0;
        for (int i = j; i < j + p; i++) s += ext[i];
        U[j + p] = s / p;
      }
      double chord = 0;
      for (int k = 1; k < m; k++) chord += q[k].DistanceTo(q[k - 1]);
      double speed = chord / (u[m - 1] - u[0]);

      // rows in band order: point 0, start tangent, points, end tangent, last point
      var rows = new List<(int col, double[] vals, Vector3d rhs)>();
      for (int k = 0; k < m; k++)
      {
        if (k == m - 1 && he)
        {
          double b = p / (U[n + p - 1] - U[n - 1]);
          var t = endTangent; t.Unitize();
          rows.Add((n - 2, new[] { -b, b }, t * speed));
        }
        int span = FindSpanFull(U, n, p, u[k]);
        rows.Add((span - p, BasisFunctions(U, span, u[k], p), new Vector3d(q[k])));
        if (k == 0 && hs)
        {
          double a = p / (U[p + 1] - U[1]);
          var t = startTangent; t.Unitize();
          rows.Add((0, new[] { -a, a }, t * speed));
        }
      }
      var x = SolveBanded(rows, n);
      if (x == null)
        return null;
      var knots = new double[n + p - 1];
      Array.Copy(U, 1, knots, 0, knots.Length);
      return new NurbsCurve(p, x.Select(v => new Point3d(v)).ToArray(), null, knots);
    }

    static int FindSpanFull(double[] U, int n, int p, double t)
    {
      if (t >= U[n]) return n - 1;
      int k = p;
      while (k < n - 1 && U[k + 1] <= t) k++;
      return k;
    }

    static double[] BasisFunctions(double[] U, int span, double t, int p)
    {
      var N = new double[p + 1];
      var left = new double[p + 1];
      var right = new double[p + 1];
      N[0] = 1.0;
      for (int j = 1; j <= p; j++)
      {
        left[j] = t - U[span + 1 - j];
        right[j] = U[span + j] - t;
        double saved = 0.0;
        for (int r = 0; r < j; r++)
        {
          double den = right[r + 1] + left[j - r];
          double tmp = den != 0 ? N[r] / den : 0.0;
          N[r] = saved + right[r + 1] * tmp;
          saved = left[j - r] * tmp;
        }
        N[j] = saved;
      }
      return N;
    }

    /// <summary>Gaussian elimination without pivoting on a banded system (row i has its values from column col).</summary>
    static Vector3d[] SolveBanded(List<(int col, double[] vals, Vector3d rhs)> rows, int n)
    {
      if (rows.Count != n)
        return null;
      int kl = 0, ku = 0;
      for (int i = 0; i < n; i++)
      {
        kl = Math.Max(kl, i - rows[i].col);
        ku = Math.Max(ku, rows[i].col + rows[i].vals.Length - 1 - i);
      }
      ku += kl;
      int w = kl + ku + 1;
      var A = new double[n, w];
      var b = new Vector3d[n];
      for (int i = 0; i < n; i++)
      {
        for (int j = 0; j < rows[i].vals.Length; j++)
        {
          int col = rows[i].col + j;
          if (col - i + kl < 0 || col - i + kl >= w) return null;
          A[i, col - i + kl] = rows[i].vals[j];
        }
        b[i] = rows[i].rhs;
      }
      for (int k = 0; k < n; k++)
      {
        double piv = A[k, kl];
        if (Math.Abs(piv) < 1e-300)
          return null;
        for (int i = k + 1; i <= Math.Min(n - 1, k + kl); i++)
        {
          double f = A[i, k - i + kl] / piv;
          if (f == 0) continue;
          for (int j = k; j <= Math.Min(n - 1, k + ku); j++)
            A[i, j - i + kl] -= f * A[k, j - k + kl];
          b[i] = b[i] - f * b[k];
        }
      }
      var x = new Vector3d[n];
      for (int i = n - 1; i >= 0; i--)
      {
        var s = b[i];
        for (int j = i + 1; j <= Math.Min(n - 1, i + ku); j++)
          s = s - A[i, j - i + kl] * x[j];
        x[i] = s / A[i, kl];
      }
      return x;
    }

    public static Curve CreateControlPointCurve(IEnumerable<Point3d> points) => CreateControlPointCurve(points, 3);

    /// <summary>Clamped, uniform knots; the degree drops where there are too few points.</summary>
    public static Curve CreateControlPointCurve(IEnumerable<Point3d> points, int degree)
    {
      var pts = points?.ToArray();
      if (pts == null || pts.Length < 2 || degree < 1)
        return null;
      int p = Math.Min(degree, pts.Length - 1);
      return new NurbsCurve(p, pts, null, NurbsCurve.UniformKnots(p, pts.Length));
    }

    /// <summary>Interpolates pointCount points evenly spaced by length (end tangents kept when asked); the domain stays.</summary>
    public NurbsCurve Rebuild(int pointCount, int degree, bool preserveTangents)
    {
      if (degree < 1 || pointCount < 2)
        return null;
      // Rhino's Rebuild fits a curve near the original without passing through set points, but
      // this stub interpolates points spaced evenly by length, so the result goes through them;
      // the control point count still comes to pointCount, e.g. pointCount 10 with
      // preserveTangents gives 8 points plus 2 tangent rows, which makes 10 control points.
      int m = preserveTangents && pointCount >= 4 ? pointCount - 2 : pointCount;
      bool tangents = m != pointCount;
      var pts = new List<Point3d>();
      double len = GetLength();
      for (int i = 0; i < m; i++)
        pts.Add(i == m - 1 ? PointAtEnd : Evaluate(ParameterAtLength(len * i / (m - 1))));
      var c = Interpolate(pts, Math.Min(degree, pointCount - 1), CurveKnotStyle.Chord,
        tangents ? TangentAtStart : Vector3d.Unset, tangents ? TangentAtEnd : Vector3d.Unset);
      if (c == null)
        return null;
      c.SetDomain(GetDomain());
      c.Changed();
      return c;
    }

    public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves) => JoinCurves(inputCurves, 0.0, false);

    public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance) => JoinCurves(inputCurves, joinTolerance, false);

    /// <summary>Chains curves whose ends meet within the tolerance (the document's absolute tolerance when none is
    /// given), reversing where allowed; a chain of several becomes a PolyCurve whose segments are moved to meet exactly.</summary>
    public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance, bool preserveDirection)
    {
      if (inputCurves == null)
        return new Curve[0];
      double tol = joinTolerance > 0 ? joinTolerance : RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
      var pool = inputCurves.Where(c => c != null).Select(c => c.Copy()).ToList();
      var result = new List<Curve>();
      while (pool.Count > 0)
      {
        var chain = new List<Curve> { pool[0] };
        pool.RemoveAt(0);
        bool grown = true;
        while (grown && pool.Count > 0)
        {
          grown = false;
          var first = chain[0]; var last = chain[chain.Count - 1];
          if (chain.Count > 1 || !first.IsClosed)
          {
            if (first.PointAtStart.DistanceTo(last.PointAtEnd) <= tol && chain.Count > 1)
              break;
            int best = -1; bool rev = false; bool atEnd = true; double bestD = tol;
            for (int i = 0; i < pool.Count; i++)
            {
              if (pool[i].IsClosed) continue;
              double d;
              if ((d = pool[i].PointAtStart.DistanceTo(last.PointAtEnd)) <= bestD) { best = i; bestD = d; rev = false; atEnd = true; }
              if (!preserveDirection && (d = pool[i].PointAtEnd.DistanceTo(last.PointAtEnd)) < bestD) { best = i; bestD = d; rev = true; atEnd = true; }
              if ((d = pool[i].PointAtEnd.DistanceTo(first.PointAtStart)) < bestD) { best = i; bestD = d; rev = false; atEnd = false; }
              if (!preserveDirection && (d = pool[i].PointAtStart.DistanceTo(first.PointAtStart)) < bestD) { best = i; bestD = d; rev = true; atEnd = false; }
            }
            if (best >= 0)
            {
              var c = pool[best];
              pool.RemoveAt(best);
              if (rev) c.Reverse();
              if (atEnd) chain.Add(c); else chain.Insert(0, c);
              grown = true;
            }
          }
        }
        if (chain.Count == 1)
        {
          result.Add(chain[0]);
          continue;
        }
        var poly = new PolyCurve();
        for (int i = 0; i < chain.Count; i++)
        {
          var c = chain[i];
          if (i > 0)
          {
            var prevEnd = poly.PointAtEnd;
            if (c.PointAtStart != prevEnd)
            {
              if (!c.SetStartPointCore(prevEnd)) c = PolyCurve.Snapped(c, prevEnd, true);
              c.Changed();
            }
          }
          poly.Append(c);
        }
        if (poly.PointAtStart != poly.PointAtEnd && poly.PointAtStart.DistanceTo(poly.PointAtEnd) <= tol)
          poly.SetEndPoint(poly.PointAtStart);
        result.Add(poly);
      }
      return result.ToArray();
    }

    /// <summary>A cubic from curveA at tA to curveB at tB; a Tangency (or Curvature) end leaves along the
    /// curve's tangent (reversed when asked), a Position end has no tangent pull.</summary>
    public static Curve CreateBlendCurve(Curve curveA, double tA, bool reverseA, BlendContinuity continuityA,
      Curve curveB, double tB, bool reverseB, BlendContinuity continuityB)
    {
      if (curveA == null || curveB == null)
        return null;
      var p0 = curveA.PointAt(tA);
      var p3 = curveB.PointAt(tB);
      double d = p0.DistanceTo(p3) / 3.0;
      var ta = curveA.TangentAt(tA); if (reverseA) ta = -ta;
      var tb = curveB.TangentAt(tB); if (reverseB) tb = -tb;
      // Curvature continuity is handled like Tangency and the result is always a cubic on the
      // domain 0 to 1, so unlike Rhino's curvature blend no curvature is matched at either end.
      var p1 = continuityA == BlendContinuity.Position ? p0 : p0 + ta * d;
      var p2 = continuityB == BlendContinuity.Position ? p3 : p3 - tb * d;
      return new NurbsCurve(3, new[] { p0, p1, p2, p3 }, null, new double[] { 0, 0, 0, 1, 1, 1 });
    }

    /// <summary>Drops every closed curve that lies inside another one and returns the others (copies);
    /// overlapping regions are merged into their outline (Extra/Supports/Curve.Regions.cs).</summary>
    public static Curve[] CreateBooleanUnion(IEnumerable<Curve> curves)
    {
      var list = curves?.Where(c => c != null).ToList() ?? new List<Curve>();
      if (list.Count == 0 || list.Any(c => !c.IsClosed))
        return new Curve[0];
      if (!list[0].TryGetPlane(out var plane))
        plane = Plane.WorldXY;
      if (list.Any(a => list.Any(b => a != b && PlanarClosedCurveRelationship(a, b, plane, RhinoMath.SqrtEpsilon) == RegionContainment.MutualIntersection)))
        return RegionUnion(list, plane);
      var keep = new List<Curve>();
      for (int i = 0; i < list.Count; i++)
      {
        bool inside = false;
        for (int j = 0; j < list.Count && !inside; j++)
          if (i != j && PlanarClosedCurveRelationship(list[i], list[j], plane, RhinoMath.SqrtEpsilon) == RegionContainment.AInsideB)
            inside = true;
        if (!inside)
          keep.Add(list[i].DuplicateCurve());
      }
      return keep.ToArray();
    }

    public static RegionContainment PlanarClosedCurveRelationship(Curve curveA, Curve curveB, Plane testPlane, double tolerance)
    {
      if (curveA == null || curveB == null)
        return RegionContainment.Disjoint;
      var x = Intersection.CurveCurve(curveA, curveB, Math.Max(tolerance, 1e-9), Math.Max(tolerance, 1e-9));
      if (x != null && x.Count > 0)
        return RegionContainment.MutualIntersection;
      if (curveB.Contains(curveA.PointAtStart, testPlane, tolerance) == PointContainment.Inside)
        return RegionContainment.AInsideB;
      if (curveA.Contains(curveB.PointAtStart, testPlane, tolerance) == PointContainment.Inside)
        return RegionContainment.BInsideA;
      return RegionContainment.Disjoint;
    }

    /// <summary>True when the tangents at matching length fractions point the same way on the whole.</summary>
    public static bool DoDirectionsMatch(Curve curveA, Curve curveB)
    {
      if (curveA == null || curveB == null)
        return false;
      double sum = 0;
      for (int i = 0; i <= 10; i++)
      {
        curveA.NormalizedLengthParameter(i / 10.0, out double ta);
        curveB.NormalizedLengthParameter(i / 10.0, out double tb);
        sum += curveA.TangentAt(ta) * curveB.TangentAt(tb);
      }
      return sum > 0;
    }

    /// <summary>Offset to the right of the direction of travel (tangent x plane normal) for positive distances:
    /// lines and arcs in the plane stay exact; other curves give a polyline through their offset samples with
    /// mitred corners (every corner style). Self-intersections of the result are not trimmed.</summary>
    public Curve[] Offset(Plane plane, double distance, double tolerance, CurveOffsetCornerStyle cornerStyle)
    {
      // The tolerance argument is never read: a curve that is not an in-plane arc or a line comes
      // out as a polyline through its offset samples, where Rhino fits the offset to within the
      // tolerance.
      var z = plane.ZAxis;
      if (this is ArcCurve arc && arc.TryGetPlane(out var ap) && arc.IsArc(RhinoMath.SqrtEpsilon) && Math.Abs(Math.Abs(ap.ZAxis * z) - 1) < 1e-9)
      {
        var a = arc.Arc;
        double r = a.Radius + (ap.ZAxis * z > 0 ? distance : -distance);
        if (r <= 0)
          return null;
        var c = new ArcCurve(new Arc(new Circle(a.Plane, r), a.AngleDomain), GetDomain().T0, GetDomain().T1);
        return new Curve[] { c };
      }
      var pts = new List<Point3d>();
      foreach (var p in SampleP)
        if (pts.Count == 0 || pts[pts.Count - 1].DistanceTo(p) > RhinoMath.ZeroTolerance)
          pts.Add(p);
      int n = pts.Count;
      if (n < 2)
        return null;
      bool closed = IsClosed && n > 3;
      var normals = new Vector3d[n - 1];
      for (int i = 0; i + 1 < n; i++)
      {
        var d = pts[i + 1] - pts[i];
        d = d - (d * z) * z;
        var m = Vector3d.CrossProduct(d, z);
        m.Unitize();
        normals[i] = m;
      }
      var outPts = new Point3d[n];
      for (int i = 0; i < n; i++)
      {
        Vector3d m0, m1;
        if (i == 0) { m1 = normals[0]; m0 = closed ? normals[n - 2] : m1; }
        else if (i == n - 1) { m0 = normals[n - 2]; m1 = closed ? normals[0] : m0; }
        else { m0 = normals[i - 1]; m1 = normals[i]; }
        var b = m0 + m1;
        double scale;
        if (!b.Unitize() || (scale = b * m1) < 0.25)
        {
          b = m1; scale = 1.0;
        }
        outPts[i] = pts[i] + b * (distance / scale);
      }
      if (closed)
        outPts[n - 1] = outPts[0];
      Curve result;
      if (this is LineCurve)
        result = new LineCurve(new Line(outPts[0], outPts[1]), GetDomain().T0, GetDomain().T1);
      else
        result = new PolylineCurve(outPts);
      return new[] { result };
    }

    /// <summary>The samples pulled to their closest points on the face, as a polyline.</summary>
    public Curve[] PullToBrepFace(BrepFace face, double tolerance)
    {
      // The tolerance argument is unused: the result only joins the closest points of the samples,
      // where Rhino pulls the curve itself onto the face within that tolerance.
      if (face == null)
        return new Curve[0];
      var pts = new List<Point3d>();
      foreach (var p in SampleP)
      {
        if (face.ClosestPoint(p, out double u, out double v))
          pts.Add(face.PointAt(u, v));
      }
      return pts.Count >= 2 ? new Curve[] { new PolylineCurve(pts) } : new Curve[0];
    }
  }
}
