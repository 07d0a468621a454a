// RhinoCommon stand-in: the region union of closed planar curves (for Curve.CreateBooleanUnion, added for the
// shape tools). Plain: each curve is taken as the polygon of its samples in the first curve's plane; the pieces of
// every outline that lie outside all the other regions are chained into the union's outlines (polylines).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public abstract partial class Curve
  {
    internal static Curve[] RegionUnion(IList<Curve> curves, Plane plane)
    {
      var polygons = new List<List<Point2d>>();
      foreach (var curve in curves)
      {
        var pts = curve.SampleP.Select(p => { plane.ClosestParameter(p, out double u, out double v); return new Point2d(u, v); }).ToList();
        if (pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) <= RhinoMath.ZeroTolerance)
          pts.RemoveAt(pts.Count - 1);
        if (pts.Count < 3)
          continue;
        if (SignedArea2d(pts) < 0)
          pts.Reverse();
        polygons.Add(pts);
      }
      double size = polygons.SelectMany(p => p).Select(p => Math.Max(Math.Abs(p.X), Math.Abs(p.Y))).DefaultIfEmpty(1).Max();
      double tol = Math.Max(size, 1) * 1e-9;

      // the pieces of each outline between its crossings with the others, kept where they lie outside the others
      var pieces = new List<(Point2d a, Point2d b)>();
      for (int i = 0; i < polygons.Count; i++)
      {
        var poly = polygons[i];
        for (int k = 0; k < poly.Count; k++)
        {
          Point2d a = poly[k], b = poly[(k + 1) % poly.Count];
          var cuts = new List<double> { 0, 1 };
          for (int j = 0; j < polygons.Count; j++)
          {
            if (j == i)
              continue;
            var other = polygons[j];
            for (int m = 0; m < other.Count; m++)
            {
              if (SegmentCross(a, b, other[m], other[(m + 1) % other.Count], out double s) && s > 1e-12 && s < 1 - 1e-12)
                cuts.Add(s);
            }
          }
          cuts.Sort();
          for (int c = 0; c + 1 < cuts.Count; c++)
          {
            if (cuts[c + 1] - cuts[c] <= 1e-12)
              continue;
            Point2d p0 = a + (b - a) * cuts[c], p1 = a + (b - a) * cuts[c + 1];
            Point2d mid = (p0 + p1) * 0.5;
            bool inside = false;
            for (int j = 0; j < polygons.Count && !inside; j++)
              inside = j != i && InsidePolygon(polygons[j], mid);
            if (!inside)
              pieces.Add((p0, p1));
          }
        }
      }

      // chain the pieces head to tail into closed outlines
      var loops = new List<Curve>();
      var used = new bool[pieces.Count];
      for (int start = 0; start < pieces.Count; start++)
      {
        if (used[start])
          continue;
        used[start] = true;
        var loop = new List<Point2d> { pieces[start].a, pieces[start].b };
        while (loop[loop.Count - 1].DistanceTo(loop[0]) > tol * 1000)
        {
          int next = -1;
          double best = double.MaxValue;
          for (int n = 0; n < pieces.Count; n++)
          {
            if (used[n])
              continue;
            double d = pieces[n].a.DistanceTo(loop[loop.Count - 1]);
            if (d < best)
            {
              best = d;
              next = n;
            }
          }
          if (next < 0 || best > tol * 1000)
            break;
          used[next] = true;
          loop.Add(pieces[next].b);
        }
        if (loop.Count < 4 || loop[loop.Count - 1].DistanceTo(loop[0]) > tol * 1000)
          continue;
        loop[loop.Count - 1] = loop[0];
        // Each outline comes back as a PolylineCurve through the cut points of the sample
        // polygons, so an arc or smooth input becomes straight segments, whereas Rhino builds the
        // union's outlines from pieces of the input curves themselves.
        loops.Add(new PolylineCurve(loop.Select(p => plane.PointAt(p.X, p.Y))));
      }
      return loops.ToArray();
    }

    static double SignedArea2d(List<Point2d> pts)
    {
      double area = 0;
      for (int k = 0; k < pts.Count; k++)
      {
        Point2d a = pts[k], b = pts[(k + 1) % pts.Count];
        area += a.X * b.Y - b.X * a.Y;
      }
      return area / 2;
    }

    static bool SegmentCross(Point2d a, Point2d b, Point2d c, Point2d d, out double s)
    {
      s = 0;
      double rx = b.X - a.X, ry = b.Y - a.Y, qx = d.X - c.X, qy = d.Y - c.Y;
      double den = rx * qy - ry * qx;
      if (Math.Abs(den) < 1e-300)
        return false;
      double wx = c.X - a.X, wy = c.Y - a.Y;
      s = (wx * qy - wy * qx) / den;
      double u = (wx * ry - wy * rx) / den;
      return s >= 0 && s <= 1 && u >= 0 && u <= 1;
    }

    static bool InsidePolygon(List<Point2d> poly, Point2d p)
    {
      bool inside = false;
      for (int k = 0, j = poly.Count - 1; k < poly.Count; j = k++)
      {
        if ((poly[k].Y > p.Y) != (poly[j].Y > p.Y)
            && p.X < (poly[j].X - poly[k].X) * (p.Y - poly[k].Y) / (poly[j].Y - poly[k].Y) + poly[k].X)
          inside = !inside;
      }
      return inside;
    }
  }
}
