/*
 * Builds round tube solids along curves, where the tube diameter changes smoothly from a start
 * value through a middle value to an end value. Compute places circles perpendicular to each curve
 * at its start, at its length midpoint and at its end, then sweeps them along the curve. Open
 * curves can be given flat caps, or round caps made by adding spheres at the ends. The tolerance
 * comes from the active Rhino document, so one must be open.
 */
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace EvroTra.Geometry
{
  public class Pipe
  {
    private List<Rhino.Geometry.Curve> curves;
    private List<Brep> breps;
    private bool enableDisplay;
    private double startDiameter;
    private double midDiameter;
    private double endDiameter;
    private bool isCap;
    private bool isRound;

    /// <summary>
    /// All three diameters default to 1; display, cap and round are left false.
    /// </summary>
    public Pipe()
    {
      this.curves = new List<Rhino.Geometry.Curve>();
      this.breps = new List<Brep>();
      this.startDiameter = 1.0;
      this.midDiameter = 1.0;
      this.endDiameter = 1.0;
    }

    public Pipe(Rhino.Geometry.Curve curve, double diameter)
    {
      this.curves = new List<Rhino.Geometry.Curve>();
      this.curves.Add(curve);
      this.enableDisplay = false;
      this.startDiameter = diameter;
      this.midDiameter = diameter;
      this.endDiameter = diameter;
      this.isCap = false;
      this.isRound = false;
      this.breps = new List<Brep>();
    }

    public double StartDiameter
    {
      get => this.startDiameter;
      set => this.startDiameter = value;
    }

    public double MidDiameter
    {
      get => this.midDiameter;
      set => this.midDiameter = value;
    }

    public double EndDiameter
    {
      get => this.endDiameter;
      set => this.endDiameter = value;
    }

    public List<Rhino.Geometry.Curve> Curves
    {
      get => this.curves;
      set => this.curves = value;
    }

    public bool IsCap
    {
      get => this.isCap;
      set => this.isCap = value;
    }

    public bool IsRound
    {
      get => this.isRound;
      set
      {
        // Turning round on also turns caps on, because round ends are built on a capped tube.
        // Turning it off leaves the cap setting unchanged.
        this.isRound = value;
        if (!value)
          return;
        this.isCap = true;
      }
    }

    public bool EnableDisplay
    {
      get => this.enableDisplay;
      set => this.enableDisplay = value;
    }

    public List<Brep> Breps
    {
      get => this.breps;
      set => this.breps = value;
    }

    /// <summary>
    /// Rebuilds Breps from scratch on each call. A curve is skipped without error when its three
    /// perpendicular frames cannot be made, and the method always returns true.
    /// </summary>
    public bool Compute()
    {
      this.breps = new List<Brep>();
      foreach (Rhino.Geometry.Curve c in this.curves)
      {
        double t0 = c.Domain.T0;
        double t1 = c.Domain.T1;
        List<double> doubleList = new List<double>();
        double t2;
        // t2 is the parameter halfway along the arc length, which need not be halfway through the
        // domain.
        c.NormalizedLengthParameter(0.5, out t2);
        doubleList.Add(c.Domain.Min);
        doubleList.Add(t2);
        doubleList.Add(c.Domain.Max);
        Plane[] perpendicularFrames = c.GetPerpendicularFrames(doubleList);
        if (perpendicularFrames != null && perpendicularFrames.Length == 3)
        {
          // Circle radius is half the diameter, so a diameter of 2 gives a circle of radius 1.
          NurbsCurve nurbsCurve1 = new Circle(perpendicularFrames[0], this.startDiameter / 2.0).ToNurbsCurve();
          NurbsCurve nurbsCurve2 = new Circle(perpendicularFrames[1], this.midDiameter / 2.0).ToNurbsCurve();
          NurbsCurve curve2 = new Circle(perpendicularFrames[2], this.endDiameter / 2.0).ToNurbsCurve();
          SweepOneRail sweepOneRail = new SweepOneRail();
          // A closed curve is split at the midpoint and each half is swept separately. The first
          // half runs from the start circle to the middle one, and the second half runs back to
          // the start circle, so the seam matches.
          if (c.IsClosed)
          {
            Rhino.Geometry.Curve curve3 = c.Trim(new Interval(c.Domain.Min, t2));
            Rhino.Geometry.Curve curve4 = c.Trim(new Interval(t2, c.Domain.Max));
            List<Rhino.Geometry.Curve> curveList1 = new List<Rhino.Geometry.Curve>();
            curveList1.Add(nurbsCurve1);
            curveList1.Add(nurbsCurve2);
            List<Rhino.Geometry.Curve> curveList2 = new List<Rhino.Geometry.Curve>();
            curveList2.Add(nurbsCurve2);
            curveList2.Add(nurbsCurve1);
            Brep[] first = sweepOneRail.PerformSweep(curve3, curveList1);
            Brep[] second = sweepOneRail.PerformSweep(curve4, curveList2);
            if (first != null && second != null && first.Length == 1 && second.Length == 1)
            {
              Brep[] breps = Brep.JoinBreps(new Brep[2]
              {
                first[0],
                second[0]
              }, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
              // Only a single joined solid is kept; if the halves fail to join, nothing is added
              // for this curve.
              if (breps != null && breps.Length == 1)
                this.Breps.Add(breps[0]);
            }
          }
          else
          {
            List<Rhino.Geometry.Curve> curveList = new List<Rhino.Geometry.Curve>();
            curveList.Add(nurbsCurve1);
            curveList.Add(nurbsCurve2);
            curveList.Add(curve2);
            Brep[] brepArray1 = sweepOneRail.PerformSweep(c, curveList);
            if (brepArray1 != null)
            {
              foreach (Brep other in brepArray1)
              {
                Brep brep = null;
                // Caps apply only to open curves, so the closed check here is always true in this
                // branch.
                if (this.isCap && !c.IsClosed)
                {
                  brep = other.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                  if (this.IsRound)
                  {
                    // Sphere radius is 0.498 times the diameter, just under the tube radius of 0.5
                    // times it. For a diameter of 2 that is 0.996 against 1.
                    Sphere sphere1 = new Sphere(c.PointAt(t0), this.startDiameter * 0.498);
                    Sphere sphere2 = new Sphere(c.PointAt(t1), this.endDiameter * 0.498);
                    NurbsSurface nurbsSurface1 = sphere1.ToNurbsSurface();
                    NurbsSurface nurbsSurface2 = sphere2.ToNurbsSurface();
                    Brep first1 = null;
                    Brep second = null;
                    if (nurbsSurface1 != null)
                      first1 = nurbsSurface1.ToBrep();
                    if (nurbsSurface2 != null)
                      second = nurbsSurface2.ToBrep();
                    if (first1 != null && second != null)
                    {
                      List<Brep> brepList = new List<Brep>();
                      brepList.Add(brep);
                      brepList.Add(first1);
                      brepList.Add(second);
                      // The capped tube and both spheres are merged; if the union does not give
                      // exactly one solid, the flat-capped tube is kept.
                      Brep[] brepArray2 = Brep.CreateBooleanUnion(brepList.ToArray(), RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                      if (brepArray2 != null && brepArray2.Length == 1)
                        brep = brepArray2[0];
                    }
                  }
                }
                else
                  brep = other;
                this.Breps.Add(brep);
              }
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Builds a frame at origin whose x axis is direction crossed with the active construction
    /// plane's normal and whose y axis is direction crossed with that x axis. Both axes are
    /// therefore perpendicular to direction, so the plane's normal lies along it.
    /// </summary>
    private Plane CreatePerpendicularPlane(Point3d origin, Vector3d direction)
    {
      Vector3d vector3d1 = new Vector3d();
      Plane plane1 = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionPlane();
      Vector3d vector3d3 = Vector3d.CrossProduct(direction, plane1.Normal);
      bool flag = vector3d3.Unitize();
      vector3d1 = Vector3d.CrossProduct(direction, vector3d3);
      bool unitized = vector3d1.Unitize();
      Plane plane2 = new Plane(origin, vector3d3, vector3d1);
      return plane2;
    }
  }
}
