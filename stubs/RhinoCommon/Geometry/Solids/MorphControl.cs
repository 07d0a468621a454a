// RhinoCommon stand-in: Rhino.Geometry.MorphControl, a flow from one curve to another: a point keeps its offset from the
// origin curve, in the curve's frame, at the same share of the target curve's length. A brep's face meshes are first
// split until no edge is longer than a 16th of the origin curve (four times at most), so that they bend with the flow as Rhino's flowed surfaces do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class MorphControl : IDisposable
  {
    readonly NurbsCurve m_origin;
    readonly NurbsCurve m_target;

    public MorphControl(NurbsCurve originCurve, NurbsCurve targetCurve)
    {
      m_origin = originCurve;
      m_target = targetCurve;
    }

    public double SpaceMorphTolerance { get; set; } = 0.001;
    public bool QuickPreview { get; set; }
    public bool PreserveStructure { get; set; }

    readonly Dictionary<double, Plane> m_originFrames = new Dictionary<double, Plane>();
    readonly Dictionary<double, Plane> m_targetFrames = new Dictionary<double, Plane>();

    /// <summary>The curve's perpendicular frame at t, kept for the next point at the same parameter.</summary>
    static bool FrameAt(NurbsCurve curve, double t, Dictionary<double, Plane> frames, out Plane frame)
    {
      double key = Math.Round(t, 9);
      if (frames.TryGetValue(key, out frame))
        return true;
      if (!curve.PerpendicularFrameAt(t, out frame))
        return false;
      frames[key] = frame;
      return true;
    }

    internal Point3d MorphPoint(Point3d point)
    {
      if (!m_origin.ClosestPoint(point, out double t) || !FrameAt(m_origin, t, m_originFrames, out Plane f0))
        return point;
      double total = m_origin.GetLength();
      double s = total > 0 ? m_origin.GetLength(new Interval(m_origin.Domain.T0, t)) / total : 0;
      if (!m_target.NormalizedLengthParameter(Math.Max(0, Math.Min(1, s)), out double t2) || !FrameAt(m_target, t2, m_targetFrames, out Plane f1))
        return point;
      var d = point - f0.Origin;
      return f1.Origin + f1.XAxis * (d * f0.XAxis) + f1.YAxis * (d * f0.YAxis) + f1.ZAxis * (d * f0.ZAxis);
    }

    /// <summary>Moves the points of a mesh, brep, surface, point cloud, NURBS curve, polyline curve or line curve.</summary>
    public bool Morph(GeometryBase geometry)
    {
      if (geometry == null || m_origin == null || m_target == null)
        return false;
      switch (geometry)
      {
        case Mesh mesh:
          for (int i = 0; i < mesh.m_vertices.Count; i++)
            mesh.m_vertices[i] = MorphPoint(mesh.m_vertices[i]);
          if (mesh.m_normals.Count > 0) mesh.ComputeNormals();
          return true;
        case Brep brep:
          // every face is split as often as the longest edge of the brep needs, so that shared edges stay shared
          double longest = brep.m_faces.SelectMany(f => Edges(f.m_mesh)).DefaultIfEmpty(0).Max();
          int passes = longest > MaxEdge ? Math.Min(4, (int)Math.Ceiling(Math.Log(longest / MaxEdge, 2))) : 0;
          foreach (var f in brep.m_faces)
          {
            MorphSurface(f);
            Refine(f.m_mesh, passes);
            Morph(f.m_mesh);
          }
          return true;
        case Surface surface:
          MorphSurface(surface);
          return true;
        case PointCloud cloud:
          for (int i = 0; i < cloud.m_points.Count; i++)
            cloud.m_points[i] = MorphPoint(cloud.m_points[i]);
          return true;
        case NurbsCurve nc:
          for (int i = 0; i < nc.Points.Count; i++)
            nc.Points.SetPoint(i, MorphPoint(nc.Points[i].Location));
          return true;
        case PolylineCurve pc:
          for (int i = 0; i < pc.PointCount; i++)
            pc.SetPoint(i, MorphPoint(pc.Point(i)));
          return true;
        case LineCurve lc:
          lc.Line = new Line(MorphPoint(lc.Line.From), MorphPoint(lc.Line.To));
          return true;
      }
      return false;
    }

    void MorphSurface(Surface s)
    {
      for (int i = 0; i < s.CountU; i++)
        for (int j = 0; j < s.CountV; j++)
          s.m_grid[i, j] = MorphPoint(s.m_grid[i, j]);
    }

    double MaxEdge => m_origin.GetLength() / 16;

    static IEnumerable<double> Edges(Mesh mesh)
    {
      var v = mesh.m_vertices;
      return mesh.m_faces.SelectMany(f => new[] { v[f.A].DistanceTo(v[f.B]), v[f.B].DistanceTo(v[f.C]), v[f.C].DistanceTo(v[f.D]), v[f.D].DistanceTo(v[f.A]) });
    }

    /// <summary>Splits every face in four, passes times (an edge two faces share is split once).</summary>
    static void Refine(Mesh mesh, int passes)
    {
      bool normals = mesh.m_normals.Count > 0;
      for (int pass = 0; pass < passes; pass++)
      {
        var v = mesh.m_vertices;
        var mids = new Dictionary<(int, int), int>();
        int Mid(int a, int b)
        {
          var key = a < b ? (a, b) : (b, a);
          if (!mids.TryGetValue(key, out int m))
          {
            m = v.Count;
            v.Add((v[a] + v[b]) / 2);
            mids[key] = m;
          }
          return m;
        }
        var faces = new List<MeshFace>();
        foreach (var f in mesh.m_faces)
        {
          int ab = Mid(f.A, f.B), bc = Mid(f.B, f.C);
          if (f.IsQuad)
          {
            int cd = Mid(f.C, f.D), da = Mid(f.D, f.A), e = v.Count;
            v.Add((v[f.A] + v[f.B] + v[f.C] + v[f.D]) / 4);
            faces.Add(new MeshFace(f.A, ab, e, da));
            faces.Add(new MeshFace(ab, f.B, bc, e));
            faces.Add(new MeshFace(e, bc, f.C, cd));
            faces.Add(new MeshFace(da, e, cd, f.D));
          }
          else
          {
            int ca = Mid(f.C, f.A);
            faces.Add(new MeshFace(f.A, ab, ca));
            faces.Add(new MeshFace(ab, f.B, bc));
            faces.Add(new MeshFace(ca, bc, f.C));
            faces.Add(new MeshFace(ab, bc, ca));
          }
        }
        mesh.m_faces.Clear();
        mesh.m_faces.AddRange(faces);
        mesh.m_colors.Clear();
        mesh.m_texture.Clear();
        mesh.m_face_normals.Clear();
        mesh.m_normals.Clear();
      }
      if (normals && mesh.m_normals.Count == 0)
        mesh.ComputeNormals();
    }

    public void Dispose() { }
  }
}
