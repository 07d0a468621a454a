// RhinoCommon stand-in: Rhino.Geometry.SweepOneRail and SweepTwoRail: the cross-sections are carried along the rails
// (blended between neighbouring sections) into a grid surface (one rail: u along the rail, v along the sections);
// a closed section is turned so that the surface faces outward.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class SweepOneRail
  {
    public SweepOneRail() { }

    public bool ClosedSweep { get; set; }
    public double SweepTolerance { get; set; } = 0.001;
    public double AngleToleranceRadians { get; set; } = Math.PI / 180.0;
    public int MiterType { get; set; }
    public bool GlobalShapeBlending { get; set; }
    public bool IsFreeform { get; private set; } = true;
    public bool IsRoadlike { get; private set; }

    public void SetToRoadlikeTop() { IsRoadlike = true; IsFreeform = false; }
    public void SetToRoadlikeFront() { IsRoadlike = true; IsFreeform = false; }
    public void SetToRoadlikeRight() { IsRoadlike = true; IsFreeform = false; }

    public Brep[] PerformSweep(Curve rail, Curve crossSection) => PerformSweep(rail, new[] { crossSection });

    /// <summary>
    /// Only ClosedSweep is passed on: SweepTolerance, AngleToleranceRadians, MiterType,
    /// GlobalShapeBlending and the road-like settings are not read here, though RhinoCommon applies
    /// them to the sweep.
    /// </summary>
    public Brep[] PerformSweep(Curve rail, IEnumerable<Curve> crossSections)
    {
      var b = Sweep(rail, crossSections?.Where(c => c != null).ToList(), ClosedSweep);
      return b == null ? new Brep[0] : new[] { b };
    }

    /// <summary>
    /// crossSectionParameters is ignored: each section is placed at the rail point closest to its
    /// average point, whereas RhinoCommon places the sections at the given rail parameters.
    /// </summary>
    public Brep[] PerformSweep(Curve rail, IEnumerable<Curve> crossSections, IEnumerable<double> crossSectionParameters)
      => PerformSweep(rail, crossSections);

    /// <summary>
    /// rebuildCount is ignored and the rail is not rebuilt, unlike RhinoCommon.
    /// </summary>
    public Brep[] PerformSweepRebuild(Curve rail, IEnumerable<Curve> crossSections, int rebuildCount) => PerformSweep(rail, crossSections);

    /// <summary>Frames along the rail that turn as little as they can (z = tangent).</summary>
    static Plane[] RailFrames(Curve rail, double[] ts)
    {
      var frames = new Plane[ts.Length];
      var t0 = rail.TangentAt(ts[0]);
      t0.Unitize();
      var helper = Math.Abs(t0.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis;
      var x = Vector3d.CrossProduct(helper, t0);
      if (rail.TryGetPlane(out Plane railPlane) && Math.Abs(railPlane.ZAxis * t0) < 0.999)
        x = railPlane.ZAxis - t0 * (railPlane.ZAxis * t0);
      x.Unitize();
      for (int i = 0; i < ts.Length; i++)
      {
        var t = rail.TangentAt(ts[i]);
        if (!t.Unitize())
          t = i > 0 ? frames[i - 1].ZAxis : t0;
        var xi = x - t * (x * t);
        if (!xi.Unitize())
          xi = i > 0 ? frames[i - 1].XAxis : x;
        frames[i] = new Plane(rail.PointAt(ts[i]), xi, Vector3d.CrossProduct(t, xi));
        x = xi;
      }
      return frames;
    }

    internal static Brep Sweep(Curve rail, List<Curve> shapes, bool closed)
    {
      if (rail == null || shapes == null || shapes.Count == 0)
        return null;
      var dom = rail.Domain;
      int m = SolidKit.CurveSamples;
      var rows = Brep.SectionRows(shapes);
      // each section's place on the rail
      var shapeT = new double[shapes.Count];
      for (int k = 0; k < shapes.Count; k++)
      {
        var row = rows[k];
        var c = new Point3d(row.Average(p => p.X), row.Average(p => p.Y), row.Average(p => p.Z));
        rail.ClosestPoint(c, out shapeT[k]);
      }
      var stations = Enumerable.Range(0, m + 1).Select(i => dom.T0 + (dom.T1 - dom.T0) * i / m).ToList();
      var all = stations.Concat(shapeT).Distinct().OrderBy(t => t).ToArray();
      var frames = RailFrames(rail, all);
      var frameOf = new Dictionary<double, Plane>();
      for (int i = 0; i < all.Length; i++)
        frameOf[all[i]] = frames[i];
      // sections in their own frames
      var order = Enumerable.Range(0, shapes.Count).OrderBy(k => shapeT[k]).ToList();
      var local = order.Select(k =>
      {
        var f = frameOf[shapeT[k]];
        // a closed section turns against the rail, so that the swept surface faces outward
        var row = shapes[k].IsClosed && SolidKit.NewellNormal(rows[k]) * f.ZAxis > 0 ? rows[k].Reverse().ToArray() : rows[k];
        return row.Select(p => { var d = p - f.Origin; return new Vector3d(d * f.XAxis, d * f.YAxis, d * f.ZAxis); }).ToArray();
      }).ToList();
      var ts = order.Select(k => shapeT[k]).ToList();
      bool wrap = closed && rail.IsClosed;
      var grid = new List<Point3d[]>();
      for (int i = 0; i <= m; i++)
      {
        double t = stations[i];
        Vector3d[] l;
        if (local.Count == 1 || t <= ts[0]) l = local[0];
        else if (t >= ts[ts.Count - 1]) l = local[local.Count - 1];
        else
        {
          int k = 0;
          while (k + 1 < ts.Count && ts[k + 1] < t) k++;
          double w = (t - ts[k]) / Math.Max(ts[k + 1] - ts[k], 1e-300);
          l = local[k].Select((v, j) => v * (1 - w) + local[k + 1][j] * w).ToArray();
        }
        var f = frameOf[t];
        grid.Add(l.Select(v => f.Origin + f.XAxis * v.X + f.YAxis * v.Y + f.ZAxis * v.Z).ToArray());
      }
      if (wrap)
        grid[m] = grid[0];
      var s = new NurbsSurface();
      s.SetGrid(Surface.GridFromRows(Enumerable.Range(0, grid[0].Length).Select(j => grid.Select(r => r[j]).ToArray()).ToList()), dom, shapes[0].Domain);
      return Brep.CreateFromSurface(s);
    }
  }

  public partial class SweepTwoRail
  {
    public SweepTwoRail() { }

    public bool ClosedSweep { get; set; }
    public double SweepTolerance { get; set; } = 0.001;
    public double AngleToleranceRadians { get; set; } = Math.PI / 180.0;
    public bool MaintainHeight { get; set; }

    public Brep[] PerformSweep(Curve rail1, Curve rail2, Curve crossSection) => PerformSweep(rail1, rail2, new[] { crossSection });

    /// <summary>
    /// Only ClosedSweep is passed on: SweepTolerance, AngleToleranceRadians and MaintainHeight are
    /// not read here, though RhinoCommon applies them to the sweep.
    /// </summary>
    public Brep[] PerformSweep(Curve rail1, Curve rail2, IEnumerable<Curve> crossSections)
    {
      var b = Sweep(rail1, rail2, crossSections?.Where(c => c != null).ToList(), ClosedSweep);
      return b == null ? new Brep[0] : new[] { b };
    }

    /// <summary>
    /// crossSectionParameters is ignored: each section is placed where its end nearer rail 1 lies
    /// closest to it, not at the given parameters as in RhinoCommon.
    /// </summary>
    public Brep[] PerformSweep(Curve rail1, Curve rail2, IEnumerable<Curve> crossSections, IEnumerable<double> crossSectionParameters)
      => PerformSweep(rail1, rail2, crossSections);

    /// <summary>
    /// rebuildCount is ignored and the rails are not rebuilt, unlike RhinoCommon.
    /// </summary>
    public Brep[] PerformSweepRebuild(Curve rail1, Curve rail2, IEnumerable<Curve> crossSections, int rebuildCount)
      => PerformSweep(rail1, rail2, crossSections);

    /// <summary>Frame at a place s (0..1) on rail 1: origin on rail 1, x towards where rail 2 crosses rail 1's normal plane
    /// (rail 2's point at the same fraction when it does not cross near it), scaled by the rails' distance.</summary>
    static void Station(Curve r1, Curve r2, double s, out Point3d o, out Vector3d x, out Vector3d y, out Vector3d z, out double len)
    {
      double t1 = r1.Domain.T0 + r1.Domain.Length * s, t2 = r2.Domain.T0 + r2.Domain.Length * s;
      o = r1.PointAt(t1);
      var tan = r1.TangentAt(t1);
      if (tan.Unitize())
      {
        double t = t2, h = r2.Domain.Length * 1e-6;
        for (int i = 0; i < 30 && h > 0; i++)
        {
          double f = (r2.PointAt(t) - o) * tan, th = t + h > r2.Domain.T1 ? t - h : t + h;
          double df = ((r2.PointAt(th) - o) * tan - f) / (th - t);
          if (Math.Abs(df) < 1e-12)
            break;
          t -= f / df;
          if (r2.IsClosed)
            t = r2.Domain.T0 + ((t - r2.Domain.T0) % r2.Domain.Length + r2.Domain.Length) % r2.Domain.Length;
          else
            t = Math.Max(r2.Domain.T0, Math.Min(r2.Domain.T1, t));
          if (Math.Abs(f / df) < h * 1e-6)
            break;
        }
        var q = r2.PointAt(t);
        if (Math.Abs((q - o) * tan) < 1e-6 * (1 + (q - o).Length) && q.DistanceTo(o) <= 2 * r2.PointAt(t2).DistanceTo(o) + 1e-9)
          t2 = t;
      }
      var p2 = r2.PointAt(t2);
      x = p2 - o;
      len = x.Length;
      if (!x.Unitize())
        x = Vector3d.XAxis;
      if (!tan.IsValid || tan.IsZero)
        tan = r2.TangentAt(t2);
      z = tan - x * (tan * x);
      if (!z.Unitize())
        z = Vector3d.CrossProduct(x, Math.Abs(x.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis);
      z.Unitize();
      y = Vector3d.CrossProduct(z, x);
      if (len < 1e-12)
        len = 1;
    }

    internal static Brep Sweep(Curve rail1, Curve rail2, List<Curve> shapes, bool closed)
    {
      if (rail1 == null || rail2 == null || shapes == null || shapes.Count == 0)
        return null;
      // as many stations as keep the section turning (rail 2 round rail 1) by at most 3 degrees between two stations
      int m = SolidKit.CurveSamples;
      double turn = 0;
      Vector3d xPrev = Vector3d.Unset;
      for (int i = 0; i <= m; i++)
      {
        Station(rail1, rail2, (double)i / m, out _, out var xi, out _, out _, out _);
        if (i > 0)
          turn += Vector3d.VectorAngle(xPrev, xi);
        xPrev = xi;
      }
      m = Math.Min(16 * SolidKit.CurveSamples, Math.Max(m, (int)Math.Ceiling(turn / (Math.PI / 60) / 8) * 8));
      var rows = Brep.SectionRows(shapes);
      var shapeS = new double[shapes.Count];
      var local = new List<Vector3d[]>();
      for (int k = 0; k < shapes.Count; k++)
      {
        var row = rows[k];
        var end = row[0];
        if (rail1.ClosestPoint(row[row.Length - 1], out double te) && rail1.ClosestPoint(row[0], out double ts0)
            && rail1.PointAt(te).DistanceTo(row[row.Length - 1]) < rail1.PointAt(ts0).DistanceTo(row[0]))
          end = row[row.Length - 1];
        rail1.ClosestPoint(end, out double t);
        shapeS[k] = rail1.Domain.Length == 0 ? 0 : (t - rail1.Domain.T0) / rail1.Domain.Length;
        Station(rail1, rail2, shapeS[k], out var o, out var x, out var y, out var z, out double len);
        if (shapes[k].IsClosed && SolidKit.NewellNormal(row) * z < 0)
          row = row.Reverse().ToArray();
        local.Add(row.Select(p => { var d = p - o; return new Vector3d(d * x / len, d * y / len, d * z / len); }).ToArray());
      }
      var order = Enumerable.Range(0, shapes.Count).OrderBy(k => shapeS[k]).ToList();
      var ss = order.Select(k => shapeS[k]).ToList();
      local = order.Select(k => local[k]).ToList();
      var grid = new List<Point3d[]>();
      for (int i = 0; i <= m; i++)
      {
        double s = (double)i / m;
        Vector3d[] l;
        if (local.Count == 1 || s <= ss[0]) l = local[0];
        else if (s >= ss[ss.Count - 1]) l = local[local.Count - 1];
        else
        {
          int k = 0;
          while (k + 1 < ss.Count && ss[k + 1] < s) k++;
          double w = (s - ss[k]) / Math.Max(ss[k + 1] - ss[k], 1e-300);
          l = local[k].Select((v, j) => v * (1 - w) + local[k + 1][j] * w).ToArray();
        }
        Station(rail1, rail2, s, out var o, out var x, out var y, out var z, out double len);
        grid.Add(l.Select(v => o + x * (v.X * len) + y * (v.Y * len) + z * (v.Z * len)).ToArray());
      }
      if (closed && rail1.IsClosed && rail2.IsClosed)
        grid[m] = grid[0];
      var srf = new NurbsSurface();
      srf.SetGrid(Surface.GridFromRows(grid), shapes[0].Domain, rail1.Domain);
      return Brep.CreateFromSurface(srf);
    }
  }
}
