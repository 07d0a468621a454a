// RhinoCommon stand-in: Rhino.Geometry.AreaMassProperties and VolumeMassProperties, computed from meshes and closed planar curves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class AreaMassProperties : IDisposable
  {
    AreaMassProperties(double area, Point3d centroid) { Area = area; Centroid = centroid; }

    public double Area { get; }
    /// <summary>
    /// Fixed at zero in this stub, while Rhino reports an estimated error bound for the computed
    /// area; CentroidError below is likewise always zero.
    /// </summary>
    public double AreaError => 0;
    public Point3d Centroid { get; }
    public Vector3d CentroidError => Vector3d.Zero;

    /// <summary>A closed planar curve's enclosed area; null for an open or non-planar curve.</summary>
    public static AreaMassProperties Compute(Curve closedPlanarCurve) => Compute(closedPlanarCurve, RhinoMath.ZeroTolerance);

    public static AreaMassProperties Compute(Curve closedPlanarCurve, double planarTolerance)
    {
      if (closedPlanarCurve == null || !closedPlanarCurve.IsClosed)
        return null;
      var loop = SolidKit.CleanLoop(SolidKit.CurvePolyline(closedPlanarCurve));
      if (!SolidKit.LoopPlane(loop, out var plane, out double dev) || dev > Math.Max(planarTolerance, 1e-6))
        return null;
      // polygon area and centroid in the loop's plane
      double a = 0, cx = 0, cy = 0;
      var uv = loop.Select(p => { var d = p - plane.Origin; return (d * plane.XAxis, d * plane.YAxis); }).ToList();
      for (int i = 0; i < uv.Count; i++)
      {
        var (x0, y0) = uv[i];
        var (x1, y1) = uv[(i + 1) % uv.Count];
        double c = x0 * y1 - x1 * y0;
        a += c;
        cx += (x0 + x1) * c;
        cy += (y0 + y1) * c;
      }
      a *= 0.5;
      if (Math.Abs(a) < 1e-300)
        return new AreaMassProperties(0, plane.Origin);
      return new AreaMassProperties(Math.Abs(a), plane.PointAt(cx / (6 * a), cy / (6 * a)));
    }

    public static AreaMassProperties Compute(Mesh mesh)
    {
      if (mesh == null)
        return null;
      double area = mesh.Area(out var c);
      return new AreaMassProperties(area, c);
    }

    /// <summary>
    /// The brep is measured through its mesh, so curved faces give an approximate area and
    /// centroid, whereas Rhino integrates the surfaces themselves.
    /// </summary>
    public static AreaMassProperties Compute(Brep brep) => brep == null ? null : Compute(brep.GetMesh());
    public static AreaMassProperties Compute(Surface surface) => surface == null ? null : Compute(surface.GridMesh());

    public static AreaMassProperties Compute(IEnumerable<GeometryBase> geometry)
    {
      double area = 0, x = 0, y = 0, z = 0;
      foreach (var g in geometry ?? Enumerable.Empty<GeometryBase>())
      {
        AreaMassProperties p = g is Brep b ? Compute(b) : g is Mesh m ? Compute(m) : g is Surface s ? Compute(s) : g is Curve c ? Compute(c) : null;
        if (p == null) continue;
        area += p.Area; x += p.Centroid.X * p.Area; y += p.Centroid.Y * p.Area; z += p.Centroid.Z * p.Area;
      }
      return area > 0 ? new AreaMassProperties(area, new Point3d(x / area, y / area, z / area)) : null;
    }

    /// <summary>
    /// Does nothing in this stub, unlike Rhino, where disposing frees the native object.
    /// </summary>
    public void Dispose() { }
  }

  public partial class VolumeMassProperties : IDisposable
  {
    VolumeMassProperties(double volume, Point3d centroid) { Volume = volume; Centroid = centroid; }

    /// <summary>Signed by the faces' orientation (negative when they point in).</summary>
    public double Volume { get; }
    public double VolumeError => 0;
    public Point3d Centroid { get; }
    public Vector3d CentroidError => Vector3d.Zero;

    public static VolumeMassProperties Compute(Mesh mesh)
    {
      if (mesh == null || mesh.m_faces.Count == 0)
        return null;
      double v = mesh.SignedVolume(out var c);
      return new VolumeMassProperties(v, c);
    }

    public static VolumeMassProperties Compute(Brep brep) => brep == null ? null : Compute(brep.GetMesh());
    public static VolumeMassProperties Compute(Surface surface) => surface == null ? null : Compute(surface.GridMesh());

    public static VolumeMassProperties Compute(IEnumerable<GeometryBase> geometry)
    {
      double vol = 0, x = 0, y = 0, z = 0;
      foreach (var g in geometry ?? Enumerable.Empty<GeometryBase>())
      {
        VolumeMassProperties p = g is Brep b ? Compute(b) : g is Mesh m ? Compute(m) : g is Surface s ? Compute(s) : null;
        if (p == null) continue;
        vol += p.Volume; x += p.Centroid.X * p.Volume; y += p.Centroid.Y * p.Volume; z += p.Centroid.Z * p.Volume;
      }
      return vol != 0 ? new VolumeMassProperties(vol, new Point3d(x / vol, y / vol, z / vol)) : null;
    }

    public void Dispose() { }
  }
}
