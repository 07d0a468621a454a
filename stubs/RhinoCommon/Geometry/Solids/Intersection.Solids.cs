// RhinoCommon stand-in: Rhino.Geometry.Intersect.Intersection, the mesh and brep members (computed on meshes' triangles).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
  public static partial class Intersection
  {
    /// <summary>Parameter along the ray (in multiples of its direction) of the first hit, or a negative value.</summary>
    public static double MeshRay(Mesh mesh, Ray3d ray)
    {
      double best = double.MaxValue;
      foreach (var (_, a, b, c) in mesh.IndexedTriangles())
        if (SolidKit.RayTriangle(ray.Position, ray.Direction, a, b, c, out double t) && t >= 0 && t < best)
          best = t;
      return best == double.MaxValue ? -1.0 : best;
    }

    public static double MeshRay(Mesh mesh, Ray3d ray, out int[] meshFaceIndices)
    {
      double best = double.MaxValue;
      var faces = new List<int>();
      foreach (var (f, a, b, c) in mesh.IndexedTriangles())
        if (SolidKit.RayTriangle(ray.Position, ray.Direction, a, b, c, out double t) && t >= 0)
        {
          if (t < best - 1e-12) { best = t; faces.Clear(); faces.Add(f); }
          else if (Math.Abs(t - best) <= 1e-12) faces.Add(f);
        }
      meshFaceIndices = faces.ToArray();
      return best == double.MaxValue ? -1.0 : best;
    }

    /// <summary>Points where the segment meets the mesh, in order from the line's start.</summary>
    public static Point3d[] MeshLine(Mesh mesh, Line line, out int[] faceIds)
    {
      var hits = new List<(double, int)>();
      var dir = line.To - line.From;
      foreach (var (f, a, b, c) in mesh.IndexedTriangles())
        if (SolidKit.RayTriangle(line.From, dir, a, b, c, out double t) && t >= -1e-12 && t <= 1 + 1e-12)
          hits.Add((t, f));
      hits = hits.OrderBy(h => h.Item1).ToList();
      faceIds = hits.Select(h => h.Item2).ToArray();
      return hits.Select(h => line.From + dir * h.Item1).ToArray();
    }

    public static Point3d[] MeshLine(Mesh mesh, Line line) => MeshLine(mesh, line, out _);

    public static Point3d[] MeshPolyline(Mesh mesh, PolylineCurve curve, out int[] faceIds)
    {
      var pts = new List<Point3d>();
      var ids = new List<int>();
      if (curve.TryGetPolyline(out Polyline pl))
        for (int i = 0; i + 1 < pl.Count; i++)
        {
          var p = MeshLine(mesh, new Line(pl[i], pl[i + 1]), out int[] f);
          for (int k = 0; k < p.Length; k++)
          {
            if (pts.Count > 0 && pts[pts.Count - 1].DistanceTo(p[k]) < 1e-9)
              continue;
            pts.Add(p[k]);
            ids.Add(f[k]);
          }
        }
      faceIds = ids.ToArray();
      return pts.ToArray();
    }

    /// <summary>The mesh's section by the plane, as chained polylines (empty when they do not meet); points within
    /// SolidKit.TopologyTolerance of the plane count as on it.</summary>
    public static Polyline[] MeshPlane(Mesh mesh, Plane plane)
    {
      var segs = new List<(Point3d, Point3d)>();
      var n = plane.ZAxis;
      foreach (var (_, a, b, c) in mesh.IndexedTriangles())
      {
        var tri = new[] { a, b, c };
        var d = tri.Select(p => (p - plane.Origin) * n).Select(x => Math.Abs(x) <= SolidKit.TopologyTolerance ? 0 : x).ToArray();
        if (d.All(x => x == 0))
          continue;
        var cut = new List<Point3d>();
        for (int k = 0; k < 3; k++)
        {
          int k2 = (k + 1) % 3;
          if (d[k] == 0) cut.Add(tri[k]);
          if ((d[k] < 0 && d[k2] > 0) || (d[k] > 0 && d[k2] < 0))
            cut.Add(tri[k] + (tri[k2] - tri[k]) * (d[k] / (d[k] - d[k2])));
        }
        // an edge in the plane is met by the faces on both its sides: take it once
        if (cut.Count >= 2 && cut[0].DistanceTo(cut[1]) > 1e-12 && !segs.Contains((cut[0], cut[1])) && !segs.Contains((cut[1], cut[0])))
          segs.Add((cut[0], cut[1]));
      }
      return SolidKit.ChainSegments(segs, SolidKit.TopologyTolerance).ToArray();
    }

    public static Polyline[] MeshPlane(Mesh mesh, IEnumerable<Plane> planes) => planes.SelectMany(p => MeshPlane(mesh, p)).ToArray();

    /// <summary>The brep's section by the plane as polyline curves; for a boolean union whose operands' sections are
    /// all closed, the outline of the union of those sections.</summary>
    public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
    {
      intersectionPoints = new Point3d[0];
      intersectionCurves = new Curve[0];
      if (brep == null)
        return false;
      var parts = brep.m_faces.GroupBy(f => f.m_part).Select(g =>
      {
        var mesh = new Mesh();
        foreach (var f in g)
          mesh.Append(f.m_mesh);
        return MeshPlane(mesh, plane).Where(p => p.Count >= 2).Select(p => (Curve)new PolylineCurve(p)).ToArray();
      }).ToList();
      intersectionCurves = parts.SelectMany(c => c).ToArray();
      if (parts.Count > 1 && intersectionCurves.All(c => c.IsClosed))
        intersectionCurves = Curve.CreateBooleanUnion(intersectionCurves);
      return true;
    }

    /// <summary>Points where the curve (as a polyline) meets the brep's faces; no overlaps.</summary>
    public static bool CurveBrep(Curve curve, Brep brep, double tolerance, out Curve[] overlapCurves, out Point3d[] intersectionPoints)
    {
      overlapCurves = new Curve[0];
      intersectionPoints = new Point3d[0];
      if (curve == null || brep == null)
        return false;
      var mesh = brep.GetMesh();
      var pts = SolidKit.CurvePolyline(curve);
      var res = new List<Point3d>();
      for (int i = 0; i + 1 < pts.Count; i++)
        foreach (var p in MeshLine(mesh, new Line(pts[i], pts[i + 1]), out _))
          if (res.Count == 0 || res[res.Count - 1].DistanceTo(p) > Math.Max(tolerance, 1e-9))
            res.Add(p);
      intersectionPoints = res.ToArray();
      return true;
    }
  }
}
