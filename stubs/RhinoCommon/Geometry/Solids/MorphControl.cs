// RhinoCommon stand-in: Rhino.Geometry.MorphControl, a flow from one curve to another: a point keeps its offset from the
// origin curve, in the curve's frame, at the same share of the target curve's length.
using System;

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

    internal Point3d MorphPoint(Point3d point)
    {
      if (!m_origin.ClosestPoint(point, out double t) || !m_origin.PerpendicularFrameAt(t, out Plane f0))
        return point;
      double total = m_origin.GetLength();
      double s = total > 0 ? m_origin.GetLength(new Interval(m_origin.Domain.T0, t)) / total : 0;
      if (!m_target.NormalizedLengthParameter(Math.Max(0, Math.Min(1, s)), out double t2) || !m_target.PerpendicularFrameAt(t2, out Plane f1))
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
          foreach (var f in brep.m_faces)
          {
            MorphSurface(f);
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

    public void Dispose() { }
  }
}
