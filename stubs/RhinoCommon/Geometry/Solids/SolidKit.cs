// RhinoCommon stand-in: internal helpers shared by the mesh, surface and brep stand-ins (sampling, topology, triangulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  /// <summary>
  /// RhinoCommon has no public counterpart to these helpers. The curve sampling here (SampleCurve,
  /// CurvePolyline) reduces any curve to a list of points joined by straight segments, so any exact
  /// curved form is lost.
  /// </summary>
  internal static class SolidKit
  {
    /// <summary>Samples per curve for lofts, sweeps and revolves (divisible by 2, 3, 4, 6, 8, 12, 16, 32).</summary>
    internal const int CurveSamples = 96;
    /// <summary>Distance under which two mesh vertices are one topological vertex.</summary>
    internal const double TopologyTolerance = 1e-6;

    /// <summary>n+1 points at even parameter steps over the curve's domain (a polycurve: over each segment's domain, the
    /// segments sharing the steps by their lengths); a closed curve ends where it starts.</summary>
    internal static Point3d[] SampleCurve(Curve curve, int n)
    {
      var pts = new Point3d[n + 1];
      var d = curve.Domain;
      for (int i = 0; i <= n; i++)
        pts[i] = curve.PointAt(d.T0 + (d.T1 - d.T0) * i / n);
      if (curve is PolyCurve poly && poly.SegmentCount > 1 && poly.SegmentCount <= n)
      {
        var segs = poly.DuplicateSegments();
        double total = curve.GetLength(), run = 0;
        for (int k = 0, i0 = 0; k < segs.Length; k++)
        {
          run += segs[k].GetLength();
          int i1 = k == segs.Length - 1 ? n : Math.Max(i0 + 1, Math.Min(n - (segs.Length - 1 - k), (int)Math.Round(n * run / total)));
          for (int i = i0; i <= i1; i++)
            pts[i] = segs[k].PointAt(segs[k].Domain.ParameterAt((i - i0) / (double)(i1 - i0)));
          i0 = i1;
        }
      }
      if (curve.IsClosed)
        pts[n] = pts[0];
      return pts;
    }

    /// <summary>The points of a curve as a polyline: the corners of a polyline, a polycurve's segments' points one after
    /// the other, otherwise even parameter samples.</summary>
    internal static List<Point3d> CurvePolyline(Curve curve)
    {
      if (curve.TryGetPolyline(out Polyline pl))
      {
        var list = new List<Point3d>();
        for (int i = 0; i < pl.Count; i++)
          list.Add(pl[i]);
        return list;
      }
      if (curve is PolyCurve poly && poly.SegmentCount > 1)
        return poly.DuplicateSegments().SelectMany((c, i) => CurvePolyline(c).Skip(i > 0 ? 1 : 0)).ToList();
      return new List<Point3d>(SampleCurve(curve, CurveSamples));
    }

    /// <summary>Maps each point to a topological index (points closer than tol share one).</summary>
    internal static int[] TopologyMap(IList<Point3d> pts, double tol, out List<Point3d> topo)
    {
      var map = new int[pts.Count];
      topo = new List<Point3d>();
      var cells = new Dictionary<(long, long, long), List<int>>();
      for (int i = 0; i < pts.Count; i++)
      {
        var p = pts[i];
        long cx = (long)Math.Floor(p.X / tol), cy = (long)Math.Floor(p.Y / tol), cz = (long)Math.Floor(p.Z / tol);
        int found = -1;
        for (long dx = -1; dx <= 1 && found < 0; dx++)
          for (long dy = -1; dy <= 1 && found < 0; dy++)
            for (long dz = -1; dz <= 1 && found < 0; dz++)
            {
              if (!cells.TryGetValue((cx + dx, cy + dy, cz + dz), out var list))
                continue;
              foreach (int t in list)
                if (topo[t].DistanceTo(p) <= tol) { found = t; break; }
            }
        if (found < 0)
        {
          found = topo.Count;
          topo.Add(p);
          if (!cells.TryGetValue((cx, cy, cz), out var list))
            cells[(cx, cy, cz)] = list = new List<int>();
          list.Add(found);
        }
        map[i] = found;
      }
      return map;
    }

    internal static Vector3d NewellNormal(IList<Point3d> loop)
    {
      double x = 0, y = 0, z = 0;
      for (int i = 0; i < loop.Count; i++)
      {
        var a = loop[i];
        var b = loop[(i + 1) % loop.Count];
        x += (a.Y - b.Y) * (a.Z + b.Z);
        y += (a.Z - b.Z) * (a.X + b.X);
        z += (a.X - b.X) * (a.Y + b.Y);
      }
      return new Vector3d(x, y, z);
    }

    /// <summary>Drops a closing point equal to the first and consecutive duplicates.</summary>
    internal static List<Point3d> CleanLoop(IEnumerable<Point3d> points)
    {
      var loop = new List<Point3d>();
      foreach (var p in points)
        if (loop.Count == 0 || loop[loop.Count - 1].DistanceTo(p) > 1e-12)
          loop.Add(p);
      while (loop.Count > 1 && loop[0].DistanceTo(loop[loop.Count - 1]) <= 1e-12)
        loop.RemoveAt(loop.Count - 1);
      return loop;
    }

    /// <summary>The plane of a closed loop (Newell normal through its centre) and its largest distance from it.</summary>
    internal static bool LoopPlane(IList<Point3d> loop, out Plane plane, out double deviation)
    {
      plane = Plane.Unset;
      deviation = double.MaxValue;
      if (loop.Count < 3)
        return false;
      var n = NewellNormal(loop);
      if (n.Length < 1e-14)
        return false;
      n.Unitize();
      double cx = 0, cy = 0, cz = 0;
      foreach (var p in loop) { cx += p.X; cy += p.Y; cz += p.Z; }
      var c = new Point3d(cx / loop.Count, cy / loop.Count, cz / loop.Count);
      plane = new Plane(c, n);
      deviation = 0;
      foreach (var p in loop)
        deviation = Math.Max(deviation, Math.Abs((p - c) * n));
      return true;
    }

    /// <summary>One loop from an outer loop and the holes inside it: each hole, turned against the outer loop, is joined
    /// to the loop by a cut there and back between their nearest points that the cut can join without crossing an edge.</summary>
    internal static List<Point3d> BridgeHoles(List<Point3d> outer, List<List<Point3d>> holes)
    {
      var result = new List<Point3d>(outer);
      if (holes.Count == 0 || !LoopPlane(outer, out var plane, out _))
        return result;
      var rest = holes.Select(h => NewellNormal(h) * plane.ZAxis > 0 ? Enumerable.Reverse(h).ToList() : new List<Point3d>(h)).ToList();
      while (rest.Count > 0)
      {
        var hole = rest[0];
        rest.RemoveAt(0);
        var edges = new List<(Point3d, Point3d)>();
        foreach (var l in rest.Concat(new[] { result, hole }))
          for (int k = 0; k < l.Count; k++)
            edges.Add((l[k], l[(k + 1) % l.Count]));
        var pairs = from a in Enumerable.Range(0, hole.Count) from b in Enumerable.Range(0, result.Count)
                    orderby hole[a].DistanceToSquared(result[b]) select (a, b);
        foreach (var (a, b) in pairs)
        {
          if (edges.Any(e => Crosses(plane, hole[a], result[b], e.Item1, e.Item2)))
            continue;
          var cut = new List<Point3d>();
          for (int k = 0; k <= hole.Count; k++)
            cut.Add(hole[(a + k) % hole.Count]);
          cut.Add(result[b]);
          result.InsertRange(b + 1, cut);
          break;
        }
      }
      return result;
    }

    /// <summary>True when segments pq and rs cross in the plane at a point that is not an end of both.</summary>
    static bool Crosses(Plane plane, Point3d p, Point3d q, Point3d r, Point3d s)
    {
      if (p.DistanceTo(r) < 1e-12 || p.DistanceTo(s) < 1e-12 || q.DistanceTo(r) < 1e-12 || q.DistanceTo(s) < 1e-12)
        return false;
      plane.ClosestParameter(p, out double px, out double py);
      plane.ClosestParameter(q, out double qx, out double qy);
      plane.ClosestParameter(r, out double rx, out double ry);
      plane.ClosestParameter(s, out double sx, out double sy);
      double d1 = (qx - px) * (ry - py) - (qy - py) * (rx - px), d2 = (qx - px) * (sy - py) - (qy - py) * (sx - px);
      double d3 = (sx - rx) * (py - ry) - (sy - ry) * (px - rx), d4 = (sx - rx) * (qy - ry) - (sy - ry) * (qx - rx);
      return d1 * d2 <= 0 && d3 * d4 <= 0;
    }

    /// <summary>Ear-clipping triangulation of a simple closed loop; triangles follow the loop's own turning (Newell normal).</summary>
    internal static List<int[]> Triangulate(IList<Point3d> loop)
    {
      var tris = new List<int[]>();
      if (!LoopPlane(loop, out var plane, out _))
        return tris;
      var u = new double[loop.Count];
      var v = new double[loop.Count];
      for (int i = 0; i < loop.Count; i++)
      {
        var d = loop[i] - plane.Origin;
        u[i] = d * plane.XAxis;
        v[i] = d * plane.YAxis;
      }
      var idx = new List<int>();
      for (int i = 0; i < loop.Count; i++) idx.Add(i);
      int guard = 0;
      while (idx.Count > 3 && guard < 10 * loop.Count * loop.Count)
      {
        guard++;
        bool clipped = false;
        for (int k = 0; k < idx.Count; k++)
        {
          int a = idx[(k + idx.Count - 1) % idx.Count], b = idx[k], c = idx[(k + 1) % idx.Count];
          double cross = (u[b] - u[a]) * (v[c] - v[a]) - (v[b] - v[a]) * (u[c] - u[a]);
          if (cross <= 1e-14)
            continue;
          bool inside = false;
          foreach (int p in idx)
          {
            if (p == a || p == b || p == c || loop[p] == loop[a] || loop[p] == loop[b] || loop[p] == loop[c]) continue;
            if (InTriangle(u[p], v[p], u[a], v[a], u[b], v[b], u[c], v[c])) { inside = true; break; }
          }
          if (inside) continue;
          tris.Add(new[] { a, b, c });
          idx.RemoveAt(k);
          clipped = true;
          break;
        }
        if (!clipped)
        {
          // degenerate or self-touching remainder: fan it
          for (int k = 1; k + 1 < idx.Count; k++)
            tris.Add(new[] { idx[0], idx[k], idx[k + 1] });
          idx.Clear();
        }
      }
      if (idx.Count == 3)
        tris.Add(new[] { idx[0], idx[1], idx[2] });
      return tris;
    }

    static bool InTriangle(double px, double py, double ax, double ay, double bx, double by, double cx, double cy)
    {
      double d1 = (bx - ax) * (py - ay) - (by - ay) * (px - ax);
      double d2 = (cx - bx) * (py - by) - (cy - by) * (px - bx);
      double d3 = (ax - cx) * (py - cy) - (ay - cy) * (px - cx);
      return d1 >= 0 && d2 >= 0 && d3 >= 0;
    }

    /// <summary>Closest point to p on triangle abc, with its barycentric weights.</summary>
    internal static Point3d ClosestOnTriangle(Point3d p, Point3d a, Point3d b, Point3d c, out double wa, out double wb, out double wc)
    {
      var ab = b - a; var ac = c - a; var ap = p - a;
      if (Vector3d.CrossProduct(ab, ac).Length <= 1e-24)
      {
        // collapsed triangle: the nearest of its three sides
        var best = a; double bd = double.MaxValue; wa = 1; wb = 0; wc = 0;
        var corners = new[] { a, b, c };
        for (int k = 0; k < 3; k++)
        {
          var s0 = corners[k]; var s1 = corners[(k + 1) % 3]; var sd = s1 - s0;
          double len2 = sd * sd;
          double t = len2 > 0 ? Math.Max(0, Math.Min(1, ((p - s0) * sd) / len2)) : 0;
          var q = s0 + sd * t;
          double d = q.DistanceTo(p);
          if (d < bd)
          {
            bd = d; best = q;
            var w = new double[3];
            w[k] = 1 - t; w[(k + 1) % 3] += t;
            wa = w[0]; wb = w[1]; wc = w[2];
          }
        }
        return best;
      }
      double d1 = ab * ap, d2 = ac * ap;
      if (d1 <= 0 && d2 <= 0) { wa = 1; wb = 0; wc = 0; return a; }
      var bp = p - b;
      double d3 = ab * bp, d4 = ac * bp;
      if (d3 >= 0 && d4 <= d3) { wa = 0; wb = 1; wc = 0; return b; }
      double vc = d1 * d4 - d3 * d2;
      if (vc <= 0 && d1 >= 0 && d3 <= 0)
      {
        double t = d1 / (d1 - d3);
        wa = 1 - t; wb = t; wc = 0; return a + ab * t;
      }
      var cp = p - c;
      double d5 = ab * cp, d6 = ac * cp;
      if (d6 >= 0 && d5 <= d6) { wa = 0; wb = 0; wc = 1; return c; }
      double vb = d5 * d2 - d1 * d6;
      if (vb <= 0 && d2 >= 0 && d6 <= 0)
      {
        double t = d2 / (d2 - d6);
        wa = 1 - t; wb = 0; wc = t; return a + ac * t;
      }
      double va = d3 * d6 - d5 * d4;
      if (va <= 0 && (d4 - d3) >= 0 && (d5 - d6) >= 0)
      {
        double t = (d4 - d3) / ((d4 - d3) + (d5 - d6));
        wa = 0; wb = 1 - t; wc = t; return b + (c - b) * t;
      }
      double den = 1.0 / (va + vb + vc);
      wb = vb * den; wc = vc * den; wa = 1 - wb - wc;
      return a + ab * wb + ac * wc;
    }

    /// <summary>Ray/triangle hit (Moller-Trumbore); t is along dir.</summary>
    internal static bool RayTriangle(Point3d o, Vector3d dir, Point3d a, Point3d b, Point3d c, out double t)
    {
      t = 0;
      var e1 = b - a; var e2 = c - a;
      var pv = Vector3d.CrossProduct(dir, e2);
      double det = e1 * pv;
      if (Math.Abs(det) < 1e-20) return false;
      double inv = 1.0 / det;
      var tv = o - a;
      double u = (tv * pv) * inv;
      if (u < -1e-12 || u > 1 + 1e-12) return false;
      var qv = Vector3d.CrossProduct(tv, e1);
      double v = (dir * qv) * inv;
      if (v < -1e-12 || u + v > 1 + 1e-12) return false;
      t = (e2 * qv) * inv;
      return true;
    }

    /// <summary>Joins segments end to end into polylines.</summary>
    internal static List<Polyline> ChainSegments(List<(Point3d, Point3d)> segs, double tol)
    {
      var result = new List<Polyline>();
      var used = new bool[segs.Count];
      for (int s = 0; s < segs.Count; s++)
      {
        if (used[s]) continue;
        used[s] = true;
        var pts = new LinkedList<Point3d>();
        pts.AddLast(segs[s].Item1);
        pts.AddLast(segs[s].Item2);
        bool grew = true;
        while (grew)
        {
          grew = false;
          for (int k = 0; k < segs.Count; k++)
          {
            if (used[k]) continue;
            var (a, b) = segs[k];
            if (pts.Last.Value.DistanceTo(a) <= tol) pts.AddLast(b);
            else if (pts.Last.Value.DistanceTo(b) <= tol) pts.AddLast(a);
            else if (pts.First.Value.DistanceTo(b) <= tol) pts.AddFirst(a);
            else if (pts.First.Value.DistanceTo(a) <= tol) pts.AddFirst(b);
            else continue;
            used[k] = true;
            grew = true;
          }
        }
        var pl = new Polyline();
        foreach (var p in pts) pl.Add(p);
        result.Add(pl);
      }
      return result;
    }

    /// <summary>Catmull-Rom interpolation through rows of points (closed: wraps around).</summary>
    internal static List<Point3d[]> SmoothRows(List<Point3d[]> rows, int sub, bool closed)
    {
      int n = rows.Count;
      if (n < 3 || sub < 2)
        return rows;
      var res = new List<Point3d[]>();
      int spans = closed ? n : n - 1;
      for (int s = 0; s < spans; s++)
      {
        var p1 = rows[s];
        var p2 = rows[(s + 1) % n];
        var p0 = s > 0 ? rows[s - 1] : (closed ? rows[n - 1] : null);
        var p3 = s + 2 < n ? rows[s + 2] : (closed ? rows[(s + 2) % n] : null);
        for (int k = 0; k < sub; k++)
        {
          double t = (double)k / sub;
          var row = new Point3d[p1.Length];
          for (int j = 0; j < p1.Length; j++)
          {
            var a = p0 != null ? p0[j] : p1[j] + (p1[j] - p2[j]);
            var d = p3 != null ? p3[j] : p2[j] + (p2[j] - p1[j]);
            var b = p1[j]; var c = p2[j];
            double t2 = t * t, t3 = t2 * t;
            row[j] = new Point3d(
              0.5 * (2 * b.X + (-a.X + c.X) * t + (2 * a.X - 5 * b.X + 4 * c.X - d.X) * t2 + (-a.X + 3 * b.X - 3 * c.X + d.X) * t3),
              0.5 * (2 * b.Y + (-a.Y + c.Y) * t + (2 * a.Y - 5 * b.Y + 4 * c.Y - d.Y) * t2 + (-a.Y + 3 * b.Y - 3 * c.Y + d.Y) * t3),
              0.5 * (2 * b.Z + (-a.Z + c.Z) * t + (2 * a.Z - 5 * b.Z + 4 * c.Z - d.Z) * t2 + (-a.Z + 3 * b.Z - 3 * c.Z + d.Z) * t3));
          }
          res.Add(row);
        }
      }
      res.Add(closed ? rows[0] : rows[n - 1]);
      return res;
    }
  }
}
