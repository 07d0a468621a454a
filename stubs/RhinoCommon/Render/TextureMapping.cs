// RhinoCommon stand-in: Rhino.Render.TextureMapping, how texture coordinates are made from points (planar mapping).
using Rhino.Geometry;

namespace Rhino.Render
{
  public partial class TextureMapping : Rhino.Runtime.CommonObject
  {
    Plane m_plane;
    Interval m_dx, m_dy, m_dz;

    TextureMapping() { }

    /// <summary>Points are taken to the plane's coordinates; dx, dy and dz there map to 0..1.</summary>
    public static TextureMapping CreatePlaneMapping(Plane plane, Interval dx, Interval dy, Interval dz)
    {
      if (!plane.IsValid)
        return null;
      return new TextureMapping { m_plane = plane, m_dx = dx, m_dy = dy, m_dz = dz };
    }

    /// <summary>The (u, v, w) texture coordinates of a world point.</summary>
    internal Point3d Evaluate(Point3d point)
    {
      m_plane.RemapToPlaneSpace(point, out var p);
      return new Point3d(Normalized(m_dx, p.X), Normalized(m_dy, p.Y), Normalized(m_dz, p.Z));
    }

    static double Normalized(Interval interval, double t)
    {
      double length = interval.T1 - interval.T0;
      return length == 0 ? 0 : (t - interval.T0) / length;
    }
  }
}
