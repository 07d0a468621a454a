/*
 * Builds support solids under a set of contact points and lets the user place and edit them
 * interactively in Rhino. GetSupport picks one point per call on a mesh, offers command-line
 * options for diameters and shape, and attaches four gumball handles to that point. Points, top
 * diameters, bottom diameters and the four handle lists are parallel lists kept index-aligned.
 * Each handle event finds its index with IndexOf, changes the point or diameter at that index, and
 * calls UpdateBrep, which rebuilds every solid from scratch and reaches down to the ground plane z
 * = 0.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Display;
using System.Windows.Forms;

using EvroTra.Gumballs;

#endregion

namespace EvroTra.Geometry.Supports
{
  public class SupportDirect : Support
  {
    #region Properties
    /// <summary>
    /// Raised by OnChange when a bottom-diameter handle or a plane gumball reports a change, but
    /// not while the first plane gumball is still being dragged.
    /// </summary>
    public event EventHandler OnBottomDiameterChange;

    public List<Point3d> Points
    {
      get
      {
        return m_points;
      }
    }
    public List<double> BottomDiameters
    {
      get
      {
        return m_bottomDiameters;
      }
      set
      {
        m_bottomDiameters = value;
      }
    }
    public List<GumballOnPlane> GumballsOnPlane
    {
      get
      {
        return m_gumballOnPlane;
      }
    }
    #endregion
    #region Private variables

    /// <summary>
    /// Contact points, one per support. Index i here lines up with index i in m_diameters,
    /// BottomDiameters and every handle list.
    /// </summary>
    private readonly List<Point3d> m_points;
    private bool m_cone;
    private int m_bevelEdgeCount;
    /// <summary>
    /// Default top diameter for new supports. UpdateBrep halves the per-point copies in m_diameters
    /// to get the top circle radius.
    /// </summary>
    private double m_sRadius;
    /// <summary>
    /// Default bottom diameter, appended to BottomDiameters when that list is shorter than Points.
    /// </summary>
    private double m_startDiamter;
    private List<double> m_bottomDiameters;
    private List<Brep> m_breps;
    private List<Gumball1D> m_height;
    private List<GumballOnPlane> m_gumballOnPlane;
    /// <summary>
    /// Handles sit on the ground plane at each point's XY position and control the bottom
    /// diameters.
    /// </summary>
    private List<Gumball1D> m_bottomHandles;
    /// <summary>
    /// Handles sit at each contact point and control the top diameters.
    /// </summary>
    private List<Gumball1D> m_upperHandles;
    /// <summary>
    /// Last cursor position seen by Pointpick_DynamicDraw, used to skip rebuilding the preview when
    /// the cursor has not moved.
    /// </summary>
    private Point3d m_tempPoint3d;
    public bool ContinuePicking = true;
    private bool m_spherical;
    private bool m_modeBevel = true;
    private double m_radiusBevelFilet;
    private List<double> m_diameters;
    #endregion
    #region Constructors
    /// <summary>
    /// Use this constructor for interactive picking, because GetSupport returns false when Mesh is
    /// null.
    /// </summary>
    public SupportDirect(Mesh mesh)
    {
      Mesh = mesh;
      m_points = new List<Point3d>();
    }
    /// <summary>
    /// diam1 becomes the default top diameter and diam2 the default bottom diameter.
    /// </summary>
    public SupportDirect(Point3d point, double diam1, double diam2)
    {
      m_sRadius = diam1;
      m_startDiamter = diam2;
      List<Point3d> pts = new List<Point3d>();
      pts.Add(point);
      m_points = pts;
    }
    public SupportDirect(IEnumerable<Point3d> points, double diam1, double diam2)
    {
      m_sRadius = diam1;
      m_startDiamter = diam2;
      m_points = new List<Point3d>();
      Points.AddRange(points);
    }
    #endregion
    #region Overrides
    /// <summary>
    /// forceClosed is passed on as UpdateBrep's marging flag.
    /// </summary>
    internal override bool setBreps(bool forceClosed = false)
    {
      return UpdateBrep(forceClosed);
    }
    /// <summary>
    /// Clears and rebuilds m_breps for every point. With marging set, cone supports are built with
    /// bevel mode off, and lofted supports are unioned with their sphere into one capped solid. A
    /// null circle curve or a failed loft returns false before Breps is assigned, so Breps keeps
    /// the result of the previous build.
    /// </summary>
    internal bool UpdateBrep(bool marging = false)
    {
      m_breps = new List<Brep>();
      int i = 0;
      foreach (Point3d point in Points)
      {
        if (m_diameters == null)
        {
          m_diameters = new List<double>();
        }
        // Count is re-read on every test while p rises, so one pass may fill only part of a larger
        // gap. The padding repeats for each point before m_diameters[i] is read.
        for (int p = 0; p < Points.Count - m_diameters.Count; p++)
        {
          m_diameters.Add(m_sRadius);
        }
        if (BottomDiameters == null)
        {
          BottomDiameters = new List<double>();
        }
        // This test uses <=, so it also passes when the counts are already equal and appends a
        // start diameter even then.
        for (int p = 0; p <= Points.Count - BottomDiameters.Count; p++)
        {
          BottomDiameters.Add(m_startDiamter);
        }
        if (m_cone)
        {
          // The distance to the point's own projection on z = 0 is |Z|. For Z below zero it is
          // negated (s − 2s = −s), so support ends up as the signed Z. For example, Z = −5 gives
          // 5, which then becomes −5.
          double support = point.DistanceTo(new Point3d(point.X, point.Y, 0));
          if (point.Z < 0)
          {
            support = support - (support * 2);
          }
          List<Brep> breps;
          if (marging)
          {
            Tools.BuildRadialSupport(out breps, support, point,
                                BottomDiameters[i],
                                m_diameters[i],
                                m_radiusBevelFilet, m_bevelEdgeCount,
                                false);
          }
          else
          {
            Tools.BuildRadialSupport(out breps, support, point,
                                BottomDiameters[i],
                                m_diameters[i],
                                m_radiusBevelFilet, m_bevelEdgeCount, m_modeBevel);
          }
          m_breps.AddRange(breps);
        }
        else
        {
          // The top circle is centred on the contact point and the bottom circle directly below it
          // at z = 0. Lofting the two gives the cylinder or tapered body.
          var circle1 = new Circle(point, m_diameters[i] / 2);
          var circle2 = new Circle(new Point3d(point.X, point.Y, 0), BottomDiameters[i] / 2);
          var curve1 = circle1.ToNurbsCurve();
          var curve2 = circle2.ToNurbsCurve();
          if (curve1 == null) return false;
          if (curve2 == null) return false;
          List<Curve> edges = new List<Curve>
        {
          curve1.DuplicateCurve(),
          curve2.DuplicateCurve()
        };
          NurbsSurface surf = null;
          if (m_spherical)
          {
            // The sphere has the same radius as the top circle, which caps the body with a ball at
            // the contact point.
            Sphere sphere = new Sphere(point, m_diameters[i] / 2);
            surf = sphere.ToNurbsSurface();
          }
          List<Brep> breps = new List<Brep>();
          Brep support = null;
          if (!Tools.CreateLoftBrep(edges.ToArray(), ref support))
            return false;
          breps.Add(support);
          if (m_spherical && surf != null)
          {
            breps.Add(surf.ToBrep());
          }
          if (marging)
          {
            // Only a union that comes back as exactly one brep is kept. Any other result adds
            // nothing for this point.
            Brep[] union = Brep.CreateBooleanUnion(breps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (union != null && union.Length == 1)
            {
              Brep brep = union[0];
              m_breps.Add(brep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance));

            }
          }
          else
          {
            m_breps.AddRange(breps.ToArray());
          }
        }
        i++;
      }
      Breps = m_breps.ToArray();
      // Any closed solid whose orientation is not outward is flipped so the stored solids face
      // outward. Null and open breps are skipped.
      foreach (var brep in _breps)
      {
        if (brep == null) continue;
        if (!brep.IsSolid) continue;
        if (brep.SolidOrientation != BrepSolidOrientation.Outward)
        {
          brep.Flip();
        }
      }
      return true;
    }
    #endregion
    #region GumballTools
    /// <summary>
    /// Sets every bottom diameter to value and moves each bottom handle to half of it. This matches
    /// the radius offset the handles were created with in GetSupport.
    /// </summary>
    void ChangeBottomDioToAll(double value)
    {
      if (BottomDiameters != null)
      {
        for (int i = 0; i < BottomDiameters.Count; i++)
        {
          BottomDiameters[i] = value;
        }
      }
      if (m_bottomHandles != null)
      {
        foreach (Gumball1D g in m_bottomHandles)
        {
          g.Distance = value / 2;
        }
      }
      bool result = UpdateBrep();
    }
    /// <summary>
    /// Works the same way as ChangeBottomDioToAll, but for the top diameters and the upper handles.
    /// </summary>
    void ChangeTopDioToAll(double value)
    {
      if (m_diameters != null)
      {
        for (int i = 0; i < m_diameters.Count; i++)
        {
          m_diameters[i] = value;
        }
      }
      if (m_upperHandles != null)
      {
        foreach (Gumball1D g in m_upperHandles)
        {
          g.Distance = value / 2;
        }
      }
      bool result = UpdateBrep();
    }
    /// <summary>
    /// Undo for the most recent support. It removes the last point, then disables and drops the
    /// last handle in any list now longer than Points, then trims both diameter lists before
    /// rebuilding.
    /// </summary>
    void DeleteSupport()
    {

      // With no points there is nothing to undo, and the handle and diameter lists are left as
      // they are.
      if (Points.Count < 1) return;
      Points.RemoveAt(Points.Count - 1);
      if (m_bottomHandles != null && m_bottomHandles.Count > Points.Count)
      {
        m_bottomHandles[m_bottomHandles.Count - 1].EnableGumball = false;
        m_bottomHandles.RemoveAt(m_bottomHandles.Count - 1);
      }
      if (m_upperHandles != null && m_upperHandles.Count > Points.Count)
      {
        m_upperHandles[m_upperHandles.Count - 1].EnableGumball = false;
        m_upperHandles.RemoveAt(m_upperHandles.Count - 1);
      }
      if (m_height != null && m_height.Count > Points.Count)
      {
        m_height[m_height.Count - 1].EnableGumball = false;
        m_height.RemoveAt(m_height.Count - 1);
      }
      if (m_gumballOnPlane != null && m_gumballOnPlane.Count > Points.Count)
      {
        m_gumballOnPlane[m_gumballOnPlane.Count - 1].EnableGumball = false;
        m_gumballOnPlane.RemoveAt(m_gumballOnPlane.Count - 1);
      }
      if (BottomDiameters.Count < 1) return;
      BottomDiameters.RemoveAt(BottomDiameters.Count - 1);
      if (m_diameters.Count < 1) return;
      m_diameters.RemoveAt(m_diameters.Count - 1);
      bool result = UpdateBrep();
    }
    /// <summary>
    /// Plane gumball moved. The point takes the gumball origin's X and Y but keeps its own Z. The
    /// other three handles for that index are then repositioned around the new point: the top
    /// handle at the point, the height handle from the ground to the point, and the bottom handle
    /// on the ground. Each diameter handle ends half a diameter away along X.
    /// </summary>
    void OnDragging(object sender, EventArgs e)
    {
      GumballOnPlane go = sender as GumballOnPlane;
      int index = GumballsOnPlane.IndexOf(go);
      Points[index] = new Point3d(GumballsOnPlane[index].CurrentPlane.OriginX, GumballsOnPlane[index].CurrentPlane.OriginY, Points[index].Z);
      m_upperHandles[index].SetValues(Points[index], new Point3d(Points[index].X + (m_diameters[index] / 2), Points[index].Y, Points[index].Z));
      m_height[index].SetValues(new Point3d(Points[index].X,Points[index].Y,0) ,Points[index]);
      m_bottomHandles[index].SetValues(new Point3d(Points[index].X, Points[index].Y, 0), new Point3d(Points[index].X + (BottomDiameters[index] / 2), Points[index].Y, 0));
      bool result = UpdateBrep();
      RhinoDoc.ActiveDoc.Views.Redraw();
    }
    void OnDragging_Height(object sender, EventArgs e)
    {
      Gumball1D gumball = sender as Gumball1D;
      int index = m_height.IndexOf(gumball);
      if (gumball != null)
      {
        // The handle runs from z = 0 up to the point, so its Distance is used directly as the new
        // Z.
        Points[index] = new Point3d(Points[index].X, Points[index].Y, gumball.Distance);
      }
      // Only the top handle has to follow a height change, because the bottom and plane handles
      // stay on the ground at the same XY.
      m_upperHandles[index].SetValues(Points[index], new Point3d(Points[index].X + (m_diameters[index] / 2), Points[index].Y, Points[index].Z));

      bool result = UpdateBrep();
      RhinoDoc.ActiveDoc.Views.Redraw();
    }
    void OnDragging_BottomDio(object sender, EventArgs e)
    {
      Gumball1D gumball = sender as Gumball1D;
      int index = m_bottomHandles.IndexOf(gumball);
      if (gumball != null)
      {
        // The handle's Distance is stored as this support's bottom diameter.
        BottomDiameters[index] = gumball.Distance;
      }

      bool result = UpdateBrep();
      RhinoDoc.ActiveDoc.Views.Redraw();
    }
    void OnDragging_Top(object sender, EventArgs e)
    {
      Gumball1D gumball = sender as Gumball1D;
      int index = m_upperHandles.IndexOf(gumball);
      if (gumball != null)
      {
        // The handle's Distance is stored as this support's top diameter.
        m_diameters[index] = gumball.Distance;
      }
      bool result = UpdateBrep();
      RhinoDoc.ActiveDoc.Views.Redraw();
    }
    #endregion
    #region EventMethods
    /// <summary>
    /// Shifts every contact point by distance along Z, then rebuilds. It returns UpdateBrep's
    /// result, so a false means Breps still holds the previous solids.
    /// </summary>
    public bool MoveContactPointInZ(double distance)
    {
      for (int i = 0; i < m_points.Count; i++)
      {
        Point3d point = m_points[i];
        point.Transform(Transform.Translation(0, 0, distance));
        m_points[i] = point;
      }
      bool result = UpdateBrep();
      return result;
    }
    /// <summary>
    /// Handles one pick per call. A picked point adds a support with its handles and sets
    /// ContinuePicking to true. Enter or Cancel sets it to false. Option clicks are handled inside
    /// the loop and prompt again.
    /// </summary>
    public bool GetSupport()
    {
      // Zero settings are replaced by defaults: top 1, bottom 2, bevel radius 0.2 and 4 bevel
      // edges.
      if (Math.Abs(m_sRadius - 0) < double.Epsilon)
      {
        m_sRadius = 1;
      }
      if (Math.Abs(m_startDiamter - 0) < double.Epsilon)
      {
        m_startDiamter = 2;
      }
      if (Math.Abs(m_radiusBevelFilet - 0) < double.Epsilon)
      {
        m_radiusBevelFilet = 0.2;
      }
      if (m_bevelEdgeCount == 0)
      {
        m_bevelEdgeCount = 4;
      }
      if (Mesh is null)
      {
        return false;
      }

      GetPoint getPoint = new GetPoint();
      getPoint.SetCommandPrompt("Pick point of Supports");
      getPoint.Constrain(Mesh, false);
      OptionDouble sRadius = new OptionDouble(m_sRadius);
      OptionDouble startDiamter = new OptionDouble(m_startDiamter);
      OptionToggle cylindric = new OptionToggle(m_spherical, "Spherical", "CylinderBall");
      OptionToggle cone = new OptionToggle(m_cone, "Direct", "Cone");
      OptionDouble filetBevel = new OptionDouble(m_radiusBevelFilet);
      OptionInteger countEdgeBevel = new OptionInteger(m_bevelEdgeCount);
      OptionToggle modeBevel = new OptionToggle(m_modeBevel, "FiletBevelRadius", "Bevel");
      // The preview handler is attached once, outside the loop, so it runs for every Get in this
      // call.
      getPoint.DynamicDraw += Pointpick_DynamicDraw;
      while (true)
      {
        // Options are cleared and re-added on every pass because the set on offer depends on
        // m_cone. Spherical is shown only for lofted supports, and the bevel settings only for
        // cone supports.
        getPoint.ClearCommandOptions();
        getPoint.Constrain(Mesh, true);
        int optSRadius = getPoint.AddOptionDouble("SRadius", ref sRadius);
        int optSRStart = getPoint.AddOptionDouble("StartRadius", ref startDiamter);
        int undo = getPoint.AddOption("Undo");
        int optCheckCon = getPoint.AddOptionToggle("Direct", ref cone);
        // Indices of options not added in this pass stay 0.
        int optCheckCylind = 0;
        int optFiletBevel = 0;
        int optDangling = 0;
        int optBevelEdge = 0;
        if (!m_cone)
        {
          optCheckCylind = getPoint.AddOptionToggle("Spherical", ref cylindric);
        }
        else
        {
          optFiletBevel = getPoint.AddOptionDouble("FiletBevelRadius", ref filetBevel);
          optDangling = getPoint.AddOptionInteger("CountBevelEdge", ref countEdgeBevel);
          optBevelEdge = getPoint.AddOptionToggle("Adaptive", ref modeBevel);
        }
        GetResult res = getPoint.Get();
        if (res == GetResult.Point)
        {
          Point3d pt = getPoint.Point();
          m_points.Add(pt);

          // The rebuild runs before the handles are created because it pads both diameter lists.
          // The handles then read the new point's diameters from the last entries.
          bool result = UpdateBrep();
          Gumball1D bottomDio = new Gumball1D(new Point3d(pt.X, pt.Y, 0), new Point3d(pt.X + BottomDiameters[BottomDiameters.Count - 1] / 2, pt.Y, 0))
          {
            GumballMode = Gumball1D.Gumball1DMode.Diameter,
            EnableGumball = true
          };
          bottomDio.OnDragging += OnDragging_BottomDio;
          bottomDio.OnChange += OnChange;
          if (m_bottomHandles == null)
          {
            m_bottomHandles = new List<Gumball1D>();
          }
          m_bottomHandles.Add(bottomDio);
          Gumball1D topDio = new Gumball1D(pt, new Point3d(pt.X + m_diameters[m_diameters.Count - 1] / 2, pt.Y, pt.Z))
          {
            EnableGumball = true,
            GumballMode = Gumball1D.Gumball1DMode.Diameter
          };
          topDio.OnDragging += OnDragging_Top;
          // The top handle's OnChange goes straight to OnDragging_Top and raises no
          // OnBottomDiameterChange.
          topDio.OnChange += OnDragging_Top;
          if (m_upperHandles == null)
          {
            m_upperHandles = new List<Gumball1D>();
          }
          m_upperHandles.Add(topDio);

          Gumball1D height = new Gumball1D(new Point3d(pt.X, pt.Y, 0), pt)
          {
            EnableGumball = true,
            GumballMode = Gumball1D.Gumball1DMode.Length
          };
          height.OnDragging += OnDragging_Height;
          height.OnChange += OnDragging_Height;
          if (m_height == null)
          {
            m_height = new List<Gumball1D>();
          }
          m_height.Add(height);

          GumballOnPlane planeGumball = new GumballOnPlane(Plane.WorldXY)
          {
            EnableGumball = true
          };
          planeGumball.OnDragging += OnDragging;
          planeGumball.OnChange += OnChange;
          Plane plane = Plane.WorldXY;
          plane.Origin = new Point3d(pt.X, pt.Y, 0);
          planeGumball.CurrentPlane = plane;
          // The getter returns m_gumballOnPlane, so this null check creates the list on first use.
          if (GumballsOnPlane == null)
            m_gumballOnPlane = new List<GumballOnPlane>();
          GumballsOnPlane.Add(planeGumball);
          RhinoDoc.ActiveDoc.Views.Redraw();
          ContinuePicking = true;
          // Only one point is taken per call, even after a successful pick.
          break;
        }
        else if (res == GetResult.Nothing)
        {
          ContinuePicking = false;
          break;
        }
        else if (res == GetResult.Cancel)
        {
          ContinuePicking = false;
          break;
        }
        else if (res == GetResult.Option)
        {
          CommandLineOption option = getPoint.Option();
          int index = option.Index;
          if (index == undo)
          {
            DeleteSupport();
          }
          else if (index == optSRadius)
          {
            ChangeTopDioToAll(sRadius.CurrentValue);
            m_sRadius = sRadius.CurrentValue;
          }
          else if (index == optSRStart)
          {
            ChangeBottomDioToAll(startDiamter.CurrentValue);
            m_startDiamter = startDiamter.CurrentValue;
          }
          else if (index == optCheckCylind)
          {
            m_spherical = cylindric.CurrentValue;
          }
          else if (index == optCheckCon)
          {
            m_cone = cone.CurrentValue;
            // Switching type resets the default top diameter to 0.2 for cones and 1 for lofted
            // supports. Diameters already stored are not changed.
            m_sRadius = m_cone ? 0.2 : 1;
          }
          else if (index == optFiletBevel)
          {
            m_radiusBevelFilet = filetBevel.CurrentValue;
          }
          else if (index == optDangling)
          {
            m_bevelEdgeCount = countEdgeBevel.CurrentValue;
          }
          else if (index == optBevelEdge)
          {
            m_modeBevel = modeBevel.CurrentValue;
          }
          RhinoDoc.ActiveDoc.Views.Redraw();
        }
      }
      bool result2 = UpdateBrep();
      RhinoDoc.ActiveDoc.Views.Redraw();
      return true;
    }
    /// <summary>
    /// Only the first plane gumball's drag state is checked. The event is raised with null
    /// arguments.
    /// </summary>
    void OnChange(object sender, EventArgs e)
    {
      if (m_gumballOnPlane != null)
      {
        if (m_gumballOnPlane[0].IsDragging)
          return;
      }
      if (OnBottomDiameterChange != null)
        OnBottomDiameterChange(this, null);
    }
    /// <summary>
    /// Shows or hides all four kinds of handle for every support together.
    /// </summary>
    public override void EnableGumballs(bool enable)
    {
      if (m_bottomHandles != null)
      {
        foreach (Gumball1D gumball in m_bottomHandles)
        {
          gumball.EnableGumball = enable;
        }
      }
      if (m_upperHandles != null)
      {
        foreach (Gumball1D gumball in m_upperHandles)
        {
          gumball.EnableGumball = enable;
        }
      }
      if (m_height != null)
      {
        foreach (Gumball1D gumball in m_height)
        {
          gumball.EnableGumball = enable;
        }
      }
      if (GumballsOnPlane != null)
      {
        foreach (GumballOnPlane g in GumballsOnPlane)
        {
          g.EnableGumball = enable;
        }
      }
    }
    #endregion
    #region EventHandlers
    /// <summary>
    /// When the cursor has moved beyond model tolerance, it is briefly added as an extra point so
    /// UpdateBrep includes a preview support under it. The point is then removed, along with the
    /// last entry of each diameter list, because the rebuild padded those lists. m_breps keeps the
    /// preview solids, and they are drawn every frame until the next rebuild.
    /// </summary>
    void Pointpick_DynamicDraw(object sender, GetPointDrawEventArgs e)
    {
      if (m_tempPoint3d.DistanceTo(e.CurrentPoint) > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
      {
        m_points.Add(e.CurrentPoint);

        bool result = UpdateBrep();
        Points.RemoveAt(Points.Count - 1);
        BottomDiameters.RemoveAt(BottomDiameters.Count - 1);
        m_diameters.RemoveAt(m_diameters.Count - 1);
      }
      if (m_breps == null) return;
      foreach (Brep brep in m_breps)
      {
        if (brep != null)
        {
          e.Display.DrawBrepShaded(brep, Tools.MaterialSupport);
        }
      }
      m_tempPoint3d = e.CurrentPoint;
    }

    #endregion
  }
}
