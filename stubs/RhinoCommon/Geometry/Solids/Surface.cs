// RhinoCommon stand-in: Rhino.Geometry.Surface and its kinds (NurbsSurface, RevSurface, PlaneSurface, Extrusion).
// Every surface is a grid of points over its (u, v) domain, evaluated bilinearly; its mesh is that grid.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  [Serializable]
  public abstract partial class Surface : GeometryBase
  {
    /// <summary>Grid points [u index, v index]; a closed direction repeats its first row at the end.</summary>
    internal Point3d[,] m_grid = new Point3d[0, 0];
    internal Interval m_domain_u = new Interval(0, 1);
    internal Interval m_domain_v = new Interval(0, 1);

    protected Surface() { }

    internal int CountU => m_grid.GetLength(0);
    internal int CountV => m_grid.GetLength(1);

    internal void SetGrid(Point3d[,] grid, Interval u, Interval v)
    {
      m_grid = grid;
      m_domain_u = u;
      m_domain_v = v;
    }

    internal void CopyGridFrom(Surface other)
    {
      m_grid = (Point3d[,])other.m_grid.Clone();
      m_domain_u = other.m_domain_u;
      m_domain_v = other.m_domain_v;
    }

    /// <summary>A grid whose u index runs over the rows' points and v index over the rows.</summary>
    internal static Point3d[,] GridFromRows(IList<Point3d[]> rows)
    {
      var g = new Point3d[rows[0].Length, rows.Count];
      for (int j = 0; j < rows.Count; j++)
        for (int i = 0; i < rows[0].Length; i++)
          g[i, j] = rows[j][i];
      return g;
    }

    public override bool IsValid => CountU >= 2 && CountV >= 2;

    public Interval Domain(int direction) => direction == 0 ? m_domain_u : m_domain_v;

    /// <summary>
    /// No check is made here: any interval, even a decreasing or empty one, is stored and true is
    /// returned, whereas RhinoCommon returns false for a domain that is not increasing.
    /// </summary>
    public virtual bool SetDomain(int direction, Interval domain)
    {
      if (direction == 0) m_domain_u = domain; else m_domain_v = domain;
      return true;
    }

    void Index(double u, double v, out int i, out int j, out double fu, out double fv)
    {
      double x = m_domain_u.Length == 0 ? 0 : (u - m_domain_u.T0) / m_domain_u.Length * (CountU - 1);
      double y = m_domain_v.Length == 0 ? 0 : (v - m_domain_v.T0) / m_domain_v.Length * (CountV - 1);
      x = Math.Max(0, Math.Min(CountU - 1, x));
      y = Math.Max(0, Math.Min(CountV - 1, y));
      i = Math.Min((int)Math.Floor(x), CountU - 2);
      j = Math.Min((int)Math.Floor(y), CountV - 2);
      fu = x - i;
      fv = y - j;
    }

    public Point3d PointAt(double u, double v)
    {
      if (CountU < 2 || CountV < 2)
        return Point3d.Unset;
      Index(u, v, out int i, out int j, out double fu, out double fv);
      var a = m_grid[i, j] * (1 - fu) + m_grid[i + 1, j] * fu;
      var b = m_grid[i, j + 1] * (1 - fu) + m_grid[i + 1, j + 1] * fu;
      return a * (1 - fv) + b * fv;
    }

    void Derivatives(double u, double v, out Vector3d du, out Vector3d dv)
    {
      double hu = m_domain_u.Length / (CountU - 1) * 0.5, hv = m_domain_v.Length / (CountV - 1) * 0.5;
      double u0 = Math.Max(m_domain_u.T0, u - hu), u1 = Math.Min(m_domain_u.T1, u + hu);
      double v0 = Math.Max(m_domain_v.T0, v - hv), v1 = Math.Min(m_domain_v.T1, v + hv);
      du = PointAt(u1, v) - PointAt(u0, v);
      dv = PointAt(u, v1) - PointAt(u, v0);
      if (du.Length < 1e-14)
      {
        // at a pole: take the neighbouring row
        double vv = v - m_domain_v.T0 < m_domain_v.T1 - v ? v + hv : v - hv;
        du = PointAt(u1, vv) - PointAt(u0, vv);
      }
      if (dv.Length < 1e-14)
      {
        double uu = u - m_domain_u.T0 < m_domain_u.T1 - u ? u + hu : u - hu;
        dv = PointAt(uu, v1) - PointAt(uu, v0);
      }
    }

    public Vector3d NormalAt(double u, double v)
    {
      Derivatives(u, v, out var du, out var dv);
      var n = Vector3d.CrossProduct(du, dv);
      n.Unitize();
      return n;
    }

    public bool FrameAt(double u, double v, out Plane frame)
    {
      frame = Plane.Unset;
      if (CountU < 2 || CountV < 2)
        return false;
      Derivatives(u, v, out var du, out var dv);
      var n = Vector3d.CrossProduct(du, dv);
      if (!du.Unitize() || !n.Unitize())
        return false;
      frame = new Plane(PointAt(u, v), du, Vector3d.CrossProduct(n, du));
      return true;
    }

    /// <summary>
    /// numberDerivatives is ignored: the array always holds just the two first partials, taken by
    /// differences over about one grid step and divided by that step, whereas RhinoCommon returns
    /// all partials up to the asked order (two for order 1, five for order 2).
    /// </summary>
    public bool Evaluate(double u, double v, int numberDerivatives, out Point3d point, out Vector3d[] derivatives)
    {
      point = PointAt(u, v);
      Derivatives(u, v, out var du, out var dv);
      double su = m_domain_u.Length / (CountU - 1), sv = m_domain_v.Length / (CountV - 1);
      derivatives = new[] { du / su, dv / sv };
      return point.IsValid;
    }

    public bool ClosestPoint(Point3d testPoint, out double u, out double v)
    {
      u = v = RhinoMath.UnsetValue;
      if (CountU < 2 || CountV < 2)
        return false;
      double best = double.MaxValue, bx = 0, by = 0;
      for (int i = 0; i + 1 < CountU; i++)
        for (int j = 0; j + 1 < CountV; j++)
        {
          var p00 = m_grid[i, j]; var p10 = m_grid[i + 1, j]; var p11 = m_grid[i + 1, j + 1]; var p01 = m_grid[i, j + 1];
          var q = SolidKit.ClosestOnTriangle(testPoint, p00, p10, p11, out double wa, out double wb, out double wc);
          double d = q.DistanceTo(testPoint);
          if (d < best) { best = d; bx = i + wb + wc; by = j + wc; }
          q = SolidKit.ClosestOnTriangle(testPoint, p00, p11, p01, out wa, out wb, out wc);
          d = q.DistanceTo(testPoint);
          if (d < best) { best = d; bx = i + wb; by = j + wb + wc; }
        }
      u = m_domain_u.T0 + m_domain_u.Length * bx / (CountU - 1);
      v = m_domain_v.T0 + m_domain_v.Length * by / (CountV - 1);
      return true;
    }

    /// <summary>direction 0: u varies at v = constantParameter; 1: v varies at u = constantParameter.</summary>
    public Curve IsoCurve(int direction, double constantParameter)
    {
      var pts = new List<Point3d>();
      int n = direction == 0 ? CountU : CountV;
      for (int k = 0; k < n; k++)
      {
        if (direction == 0)
          pts.Add(PointAt(m_domain_u.T0 + m_domain_u.Length * k / (n - 1), constantParameter));
        else
          pts.Add(PointAt(constantParameter, m_domain_v.T0 + m_domain_v.Length * k / (n - 1)));
      }
      return new PolylineCurve(pts);
    }

    public bool IsClosed(int direction)
    {
      if (CountU < 2 || CountV < 2)
        return false;
      if (direction == 0)
      {
        for (int j = 0; j < CountV; j++)
          if (m_grid[0, j].DistanceTo(m_grid[CountU - 1, j]) > SolidKit.TopologyTolerance) return false;
      }
      else
      {
        for (int i = 0; i < CountU; i++)
          if (m_grid[i, 0].DistanceTo(m_grid[i, CountV - 1]) > SolidKit.TopologyTolerance) return false;
      }
      return true;
    }

    public bool IsPlanar() => IsPlanar(RhinoMath.ZeroTolerance);

    public bool IsPlanar(double tolerance) => TryGetPlane(out _, tolerance);

    public bool TryGetPlane(out Plane plane) => TryGetPlane(out plane, RhinoMath.ZeroTolerance);

    public bool TryGetPlane(out Plane plane, double tolerance)
    {
      plane = Plane.Unset;
      if (!FrameAt(m_domain_u.Mid, m_domain_v.Mid, out var frame))
        return false;
      foreach (var p in m_grid)
        if (Math.Abs(frame.DistanceTo(p)) > Math.Max(tolerance, 1e-9))
          return false;
      plane = frame;
      return true;
    }

    public bool IsSolid => GridMesh().IsClosed;

    public Brep ToBrep() => MakeBrep();

    internal virtual Brep MakeBrep() => Brep.CreateFromSurface(this);

    public NurbsSurface ToNurbsSurface()
    {
      var ns = new NurbsSurface();
      ns.CopyGridFrom(this);
      return ns;
    }

    /// <summary>
    /// The tolerance is ignored and accuracy is always 0, which in RhinoCommon reports that no
    /// NURBS form could be made, though this stub still returns a surface.
    /// </summary>
    public NurbsSurface ToNurbsSurface(double tolerance, out int accuracy)
    {
      accuracy = 0;
      return ToNurbsSurface();
    }

    /// <summary>The grid as a mesh; a quad with a collapsed side becomes a triangle.</summary>
    internal Mesh GridMesh()
    {
      var m = new Mesh();
      int nu = CountU, nv = CountV;
      for (int i = 0; i < nu; i++)
        for (int j = 0; j < nv; j++)
          m.m_vertices.Add(m_grid[i, j]);
      for (int i = 0; i + 1 < nu; i++)
        for (int j = 0; j + 1 < nv; j++)
        {
          var ids = new[] { i * nv + j, (i + 1) * nv + j, (i + 1) * nv + j + 1, i * nv + j + 1 };
          var keep = new List<int>();
          for (int k = 0; k < 4; k++)
            if (m.m_vertices[ids[k]].DistanceTo(m.m_vertices[ids[(k + 1) % 4]]) > 1e-12)
              keep.Add(ids[k]);
          if (keep.Count == 4)
            m.m_faces.Add(new MeshFace(keep[0], keep[1], keep[2], keep[3]));
          else if (keep.Count == 3)
            m.m_faces.Add(new MeshFace(keep[0], keep[1], keep[2]));
        }
      return m;
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < CountU; i++)
        for (int j = 0; j < CountV; j++)
        {
          var p = m_grid[i, j];
          p.Transform(xform);
          m_grid[i, j] = p;
        }
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var bbox = BoundingBox.Empty;
      foreach (var p in m_grid)
        bbox.Union(p);
      return bbox;
    }

    internal override IEnumerable<Point3d> SamplePoints() => m_grid.Cast<Point3d>();

    /// <summary>The curve moved along the direction (u along the curve, v along the direction).</summary>
    public static Surface CreateExtrusion(Curve profile, Vector3d direction)
    {
      if (profile == null || direction.IsTiny())
        return null;
      var pts = SolidKit.CurvePolyline(profile);
      var g = new Point3d[pts.Count, 2];
      for (int i = 0; i < pts.Count; i++)
      {
        g[i, 0] = pts[i];
        g[i, 1] = pts[i] + direction;
      }
      var s = new NurbsSurface();
      s.SetGrid(g, profile.Domain, new Interval(0, direction.Length));
      return s;
    }

    public static Surface CreateExtrusionToPoint(Curve profile, Point3d apexPoint)
    {
      if (profile == null)
        return null;
      var pts = SolidKit.CurvePolyline(profile);
      var g = new Point3d[pts.Count, 2];
      for (int i = 0; i < pts.Count; i++)
      {
        g[i, 0] = pts[i];
        g[i, 1] = apexPoint;
      }
      var s = new NurbsSurface();
      s.SetGrid(g, profile.Domain, new Interval(0, 1));
      return s;
    }
  }

  [Serializable]
  public partial class NurbsSurface : Surface
  {
    int m_degree_u = 1, m_degree_v = 1;

    public NurbsSurface() { }

    public int Degree(int direction) => direction == 0 ? m_degree_u : m_degree_v;
    public int OrderU => m_degree_u + 1;
    public int OrderV => m_degree_v + 1;

    /// <summary>The grid points are the control points.</summary>
    public NurbsSurfacePointList Points => new NurbsSurfacePointList(this);

    public static NurbsSurface CreateThroughPoints(IEnumerable<Point3d> points, int uCount, int vCount, int uDegree, int vDegree, bool uClosed, bool vClosed)
    {
      var list = points?.ToList();
      if (list == null || uCount < 2 || vCount < 2 || list.Count < uCount * vCount)
        return null;
      int nu = uClosed ? uCount + 1 : uCount, nv = vClosed ? vCount + 1 : vCount;
      var g = new Point3d[nu, nv];
      for (int i = 0; i < nu; i++)
        for (int j = 0; j < nv; j++)
          g[i, j] = list[(i % uCount) * vCount + (j % vCount)];
      var s = new NurbsSurface { m_degree_u = uDegree, m_degree_v = vDegree };
      s.SetGrid(g, new Interval(0, nu - 1), new Interval(0, nv - 1));
      return s;
    }

    public static NurbsSurface CreateFromCorners(Point3d corner1, Point3d corner2, Point3d corner3, Point3d corner4)
    {
      var s = new NurbsSurface();
      s.SetGrid(new[,] { { corner1, corner4 }, { corner2, corner3 } }, new Interval(0, 1), new Interval(0, 1));
      return s;
    }

    public static NurbsSurface CreateFromCorners(Point3d corner1, Point3d corner2, Point3d corner3)
      => CreateFromCorners(corner1, corner2, corner3, corner3);

    public static NurbsSurface CreateFromSphere(Sphere sphere) => CreateFromSphere(sphere, SolidKit.CurveSamples, SolidKit.CurveSamples / 2);

    /// <summary>u: longitude 0..2pi, v: latitude -pi/2..pi/2 (normals point out).</summary>
    internal static NurbsSurface CreateFromSphere(Sphere sphere, int nu, int nv)
    {
      var pl = sphere.EquatorialPlane;
      double r = sphere.Radius;
      var g = new Point3d[nu + 1, nv + 1];
      for (int i = 0; i <= nu; i++)
        for (int j = 0; j <= nv; j++)
        {
          double a = 2 * Math.PI * (i % nu) / nu, b = -Math.PI / 2 + Math.PI * j / nv;
          if (j == 0) g[i, j] = pl.Origin - pl.ZAxis * r;
          else if (j == nv) g[i, j] = pl.Origin + pl.ZAxis * r;
          else g[i, j] = pl.Origin + pl.XAxis * (r * Math.Cos(a) * Math.Cos(b)) + pl.YAxis * (r * Math.Sin(a) * Math.Cos(b)) + pl.ZAxis * (r * Math.Sin(b));
        }
      var s = new NurbsSurface { m_degree_u = 2, m_degree_v = 2 };
      s.SetGrid(g, new Interval(0, 2 * Math.PI), new Interval(-Math.PI / 2, Math.PI / 2));
      return s;
    }

    /// <summary>u: angle 0..2pi, v: height (normals point out).</summary>
    public static NurbsSurface CreateFromCylinder(Cylinder cylinder)
    {
      var pl = cylinder.BasePlane;
      double r = cylinder.Radius, h0 = cylinder.Height1, h1 = cylinder.Height2;
      int nu = SolidKit.CurveSamples;
      var g = new Point3d[nu + 1, 2];
      for (int i = 0; i <= nu; i++)
      {
        double a = 2 * Math.PI * (i % nu) / nu;
        var p = pl.Origin + pl.XAxis * (r * Math.Cos(a)) + pl.YAxis * (r * Math.Sin(a));
        g[i, 0] = p + pl.ZAxis * h0;
        g[i, 1] = p + pl.ZAxis * h1;
      }
      var s = new NurbsSurface { m_degree_u = 2 };
      s.SetGrid(g, new Interval(0, 2 * Math.PI), new Interval(h0, h1));
      return s;
    }

    public static NurbsSurface CreateRuledSurface(Curve curveA, Curve curveB)
    {
      var b = Brep.LoftRows(new List<Curve> { curveA, curveB }, Point3d.Unset, Point3d.Unset, LoftType.Straight, false);
      return b;
    }

    /// <summary>Plain network: the curves are split into the family of the first curve (those that do not touch it)
    /// and the rest; a closed first curve alone in its family bounds the surface (see BoundedNetwork), otherwise the
    /// larger family is lofted in order of distance from its first curve.</summary>
    public static NurbsSurface CreateNetworkSurface(IEnumerable<Curve> curves, int continuity, double edgeTolerance, double interiorTolerance, double angleTolerance, out int error)
    {
      // continuity, interiorTolerance and angleTolerance are not read, edgeTolerance only sets the
      // distance at which a curve counts as touching the first, and error is only ever 0 or 1,
      // unlike RhinoCommon, which fits the surface to these tolerances and continuity.
      error = 1;
      var list = curves?.Where(c => c != null).ToList();
      if (list == null || list.Count < 2)
        return null;
      var first = list[0];
      var samples0 = SolidKit.SampleCurve(first, 48);
      double tol = Math.Max(edgeTolerance, 1e-6) * 10;
      bool Touches(Curve c)
      {
        foreach (var p in SolidKit.SampleCurve(c, 48))
          foreach (var q in samples0)
            if (p.DistanceTo(q) <= tol) return true;
        return false;
      }
      var familyA = new List<Curve> { first };
      var familyB = new List<Curve>();
      foreach (var c in list.Skip(1))
        (Touches(c) ? familyB : familyA).Add(c);
      if (familyA.Count == 1 && first.IsClosed && familyB.Count >= 2)
      {
        error = 0;
        return BoundedNetwork(first, familyB);
      }
      var family = familyA.Count >= 2 ? familyA : familyB;
      if (family.Count < 2)
        return null;
      var f0 = family[0].PointAt(family[0].Domain.Mid);
      family = family.OrderBy(c => c.PointAt(c.Domain.Mid).DistanceTo(f0)).ToList();
      var s = Brep.LoftRows(family, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
      if (s != null)
        error = 0;
      return s;
    }

    /// <summary>u along the closed boundary, v along the cross curves (each turned to start on the boundary): a point of
    /// the boundary goes to the far ends along the blend of the two cross curves either side of it.</summary>
    static NurbsSurface BoundedNetwork(Curve boundary, List<Curve> cross)
    {
      const int n = 48;
      var edge = SolidKit.SampleCurve(boundary, SolidKit.CurveSamples);
      var dom = boundary.Domain;
      var at = new List<(double t, Point3d[] pts)>();
      foreach (var c in cross)
      {
        var pts = SolidKit.SampleCurve(c, n);
        boundary.ClosestPoint(pts[0], out double t0);
        boundary.ClosestPoint(pts[n], out double t1);
        bool rev = boundary.PointAt(t1).DistanceTo(pts[n]) < boundary.PointAt(t0).DistanceTo(pts[0]);
        at.Add(rev ? (t1, pts.Reverse().ToArray()) : (t0, pts));
      }
      at = at.OrderBy(a => a.t).ToList();
      var g = new Point3d[edge.Length, n + 1];
      for (int i = 0; i < edge.Length; i++)
      {
        double t = dom.T0 + dom.Length * i / (edge.Length - 1);
        int k = at.FindLastIndex(a => a.t <= t);
        var a0 = at[k < 0 ? at.Count - 1 : k];
        var a1 = at[(k + 1) % at.Count];
        double span = a1.t - a0.t, off = t - a0.t;
        if (span <= 0) span += dom.Length;
        if (off < 0) off += dom.Length;
        double w = off / span;
        var start = a0.pts[0] * (1 - w) + a1.pts[0] * w;
        for (int j = 0; j <= n; j++)
          g[i, j] = a0.pts[j] * (1 - w) + a1.pts[j] * w + (edge[i] - start) * (1 - (double)j / n);
      }
      var s = new NurbsSurface();
      s.SetGrid(g, dom, new Interval(0, 1));
      return s;
    }

    public static new NurbsSurface CreateExtrusion(Curve profile, Vector3d direction)
    {
      return Surface.CreateExtrusion(profile, direction) as NurbsSurface;
    }
  }

  [Serializable]
  public partial class RevSurface : Surface
  {
    public RevSurface() { }

    public static RevSurface Create(Curve revoluteCurve, Line axisOfRevolution) => Create(revoluteCurve, axisOfRevolution, 0, 2 * Math.PI);

    /// <summary>u: angle from startAngle (an end at or before the start adds a turn), v: along the curve.</summary>
    public static RevSurface Create(Curve revoluteCurve, Line axisOfRevolution, double startAngleRadians, double endAngleRadians)
    {
      if (revoluteCurve == null)
        return null;
      var axis = axisOfRevolution.To - axisOfRevolution.From;
      if (axis.IsTiny())
        return null;
      double sweep = endAngleRadians - startAngleRadians;
      if (sweep <= 0)
        sweep += 2 * Math.PI;
      bool full = Math.Abs(sweep - 2 * Math.PI) < 1e-9;
      int nu = Math.Max(4, (int)Math.Ceiling(SolidKit.CurveSamples * sweep / (2 * Math.PI)));
      var profile = SolidKit.CurvePolyline(revoluteCurve);
      var g = new Point3d[nu + 1, profile.Count];
      for (int i = 0; i <= nu; i++)
      {
        var xf = Geometry.Transform.Rotation(startAngleRadians + sweep * i / nu, axis, axisOfRevolution.From);
        for (int j = 0; j < profile.Count; j++)
        {
          if (full && i == nu) { g[i, j] = g[0, j]; continue; }
          var p = profile[j];
          p.Transform(xf);
          g[i, j] = p;
        }
      }
      var s = new RevSurface();
      s.SetGrid(g, new Interval(startAngleRadians, startAngleRadians + sweep), revoluteCurve.Domain);
      return s;
    }

    public static RevSurface Create(Line revoluteLine, Line axisOfRevolution) => Create(new LineCurve(revoluteLine), axisOfRevolution);
  }

  [Serializable]
  public partial class PlaneSurface : Surface
  {
    public PlaneSurface() { }

    public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents)
    {
      var g = new Point3d[2, 2];
      g[0, 0] = plane.PointAt(xExtents.T0, yExtents.T0);
      g[1, 0] = plane.PointAt(xExtents.T1, yExtents.T0);
      g[0, 1] = plane.PointAt(xExtents.T0, yExtents.T1);
      g[1, 1] = plane.PointAt(xExtents.T1, yExtents.T1);
      SetGrid(g, xExtents, yExtents);
    }
  }

  /// <summary>A planar curve moved along its plane's normal, capped when asked.</summary>
  [Serializable]
  public partial class Extrusion : Surface
  {
    bool m_capped;

    public Extrusion() { }

    public static Extrusion Create(Curve planarCurve, double height, bool cap)
    {
      if (planarCurve == null || !planarCurve.TryGetPlane(out Plane plane))
        return null;
      var s = Surface.CreateExtrusion(planarCurve, plane.ZAxis * height);
      if (s == null)
        return null;
      var e = new Extrusion { m_capped = cap && planarCurve.IsClosed };
      e.CopyGridFrom(s);
      return e;
    }

    public bool IsCappedAtBottom => m_capped;
    public bool IsCappedAtTop => m_capped;
    public int CapCount => m_capped ? 2 : 0;

    internal override Brep MakeBrep()
    {
      var b = Brep.CreateFromSurface(this);
      if (m_capped)
        b = b.CapPlanarHoles(RhinoMath.ZeroTolerance) ?? b;
      return b;
    }

    /// <summary>
    /// splitKinkyFaces is ignored, whereas RhinoCommon uses it to split the faces at kinks in the
    /// profile.
    /// </summary>
    public Brep ToBrep(bool splitKinkyFaces) => MakeBrep();
  }
}

namespace Rhino.Geometry.Collections
{
  /// <summary>The control points of a stand-in NURBS surface are its grid points.</summary>
  public partial class NurbsSurfacePointList
  {
    readonly NurbsSurface m_surface;
    internal NurbsSurfacePointList(NurbsSurface surface) { m_surface = surface; }

    public int CountU => m_surface.CountU;
    public int CountV => m_surface.CountV;
    public int Count => CountU * CountV;

    public ControlPoint GetControlPoint(int u, int v) => new ControlPoint(m_surface.m_grid[u, v]);

    public bool SetControlPoint(int u, int v, ControlPoint cp)
    {
      if (u < 0 || v < 0 || u >= CountU || v >= CountV)
        return false;
      m_surface.m_grid[u, v] = cp.Location;
      return true;
    }

    public bool SetPoint(int u, int v, Point3d point) => SetControlPoint(u, v, new ControlPoint(point));

    public bool GetPoint(int u, int v, out Point3d point)
    {
      // There is no range check: an index outside the grid throws here, where RhinoCommon returns
      // false.
      point = m_surface.m_grid[u, v];
      return true;
    }
  }
}
