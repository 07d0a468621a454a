/*
 * Builds a tree-shaped support under a mesh. Each picked tip is joined by a lofted branch to one
 * shared junction point, and a lofted trunk runs from that junction down to a base circle at world
 * Z zero. GetSupport runs an interactive point pick whose options and live preview fill the
 * fields, then attaches gumballs to the finished shape. Each gumball drag handler writes its value
 * back into the fields and calls BuildSupport to regenerate Breps. BuildSupport ends in
 * SetGumball, so the gumballs follow the new geometry. m_tips and the two per-tip gumball lists
 * are kept index-aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.Input.Custom;
using Rhino.Commands;
using Rhino;
using Rhino.Input;
using EvroTra.Gumballs;

namespace EvroTra.Geometry.Supports
{
    public class SupportTree : Support
    {
        /// <summary>
        /// When true, a sphere slightly larger than the branch end is added at each tip.
        /// </summary>
        private bool m_flat;
        /// <summary>
        /// Default diameter of the circle at each tip; a tip that has its own diameter gumball
        /// takes its radius from that gumball instead.
        /// </summary>
        private double m_h1;
        /// <summary>
        /// Diameter of the junction: radius of the branch ends at the junction, of the trunk top
        /// and of the junction sphere.
        /// </summary>
        private double m_h2;
        /// <summary>
        /// Diameter of the trunk's bottom circle.
        /// </summary>
        private double m_d1;

        /// <summary>
        /// Stays Unset until the user picks a base or GetSupport derives one after the pick loop.
        /// </summary>
        private Point3d m_pointBase = Point3d.Unset;

        private List<Point3d> m_tips = new List<Point3d>();

        /// <summary>
        /// Cursor position at the last preview frame, used to skip rebuilds when the cursor has not
        /// moved.
        /// </summary>
        private Point3d m_onPoint;

        /// <summary>
        /// Junction point; BuildSupport recomputes it on every call.
        /// </summary>
        private Point3d m_pointDir = Point3d.Unset;
        /// <summary>
        /// Fixed junction set by dragging the trunk-length gumball; once set, it overrides the
        /// computed junction.
        /// </summary>
        private Point3d m_pointDir2 = Point3d.Unset;

        GumballOnPlane m_GumbleMove;
        Gumball1D m_GumbleBase;
        Gumball1D m_gumbleD1;
        Gumball1D m_gumbleD2;
        /// <summary>
        /// Per-tip diameter gumballs, index-aligned with m_tips; null until the first tip is
        /// picked.
        /// </summary>
        private List<Gumball1D> m_GumbleH1 = null;
        /// <summary>
        /// Per-tip gumballs measuring junction-to-tip length, index-aligned with m_tips.
        /// </summary>
        private List<Gumball1D> m_GumbleH2 = null;


        /// <summary>
        /// Raised with null event args when the base diameter gumball or the move gumball reports a
        /// change.
        /// </summary>
        public event EventHandler OnBottomDiameterChange;



        public SupportTree(Mesh mesh)
        {
            base.Mesh = mesh;
        }

        public Point3d PointBase { get { return m_pointBase; } }
        public double BottomDiameter { get { return m_d1; } }

        public bool GetSupport()
        {

            // Zero values are replaced with defaults (tip 1, junction 2, base 3) so the first
            // preview has visible geometry.
            if (Math.Abs(m_h1 - 0.0) < double.Epsilon)
                m_h1 = 1;
            if (Math.Abs(m_h2 - 0.0) < double.Epsilon)
                m_h2 = 2;
            if (Math.Abs(BottomDiameter - 0.0) < double.Epsilon)
                m_d1 = 3;

            GetPoint gp = new GetPoint();
            gp.SetCommandPrompt("PickPoints");
            bool res = gp.Constrain(Mesh, false);

            OptionDouble h1 = new OptionDouble(m_h1);
            OptionDouble h2 = new OptionDouble(m_h2);
            OptionDouble d1 = new OptionDouble(BottomDiameter);
            OptionToggle flat = new OptionToggle(m_flat, "no", "yes");


            // The preview handler rebuilds the support with the cursor as an extra tip, so
            // m_pointDir is already set when a point is picked.
            gp.DynamicDraw += new EventHandler<GetPointDrawEventArgs>(gp_DynamicDraw);
            while (true)
            {
                // Options are cleared and re-added on each pass, so the op indices are valid only
                // for the current Get call.
                gp.ClearCommandOptions();

                int op1 = gp.AddOption("BasePoint");
                int op2 = gp.AddOptionDouble("Height", ref h1);
                int op3 = gp.AddOptionDouble("HeightSphere", ref h2);
                int op4 = gp.AddOptionDouble("BaseDiameter", ref d1);
                int op5 = gp.AddOptionToggle("Flat", ref flat); 
                int op6 = gp.AddOption("DeleteLastPoint");

                // Re-applies the mesh constraint with off-object picking allowed.
                res = gp.Constrain(Mesh, true);
                Rhino.Input.GetResult get_rc = gp.Get();

                // Enter or Escape ends the pick with a final open build; the loop has no other
                // exit.
                if (get_rc == GetResult.Nothing || get_rc == Rhino.Input.GetResult.Cancel)
                {
                    res = BuildSupport(false);
                    RhinoDoc.ActiveDoc.Views.Redraw();
                    break;
                }

                else if (get_rc == GetResult.Point)
                {
                    Point3d pt = gp.Point();
                    m_tips.Add(pt);
                    if (m_GumbleH1 == null)
                    {
                        m_GumbleH1 = new List<Gumball1D>();
                    }
                    // m_pointDir is the junction from the last build, so dir points from the new
                    // tip toward the junction.
                    Vector3d dir = m_pointDir - pt;
                    res = dir.Unitize();
                    Plane pl1 = new Plane(pt, dir);
                    // Swaps the Z axis for the X axis, which lies across the branch, so the
                    // gumball measures across the tip rather than along the branch.
                    pl1.ZAxis = pl1.XAxis;
                    Gumball1D gb1 = new Gumball1D(pl1, Gumball1D.Gumball1DMode.Diameter);
                    gb1.OnDragging += new EventHandler(Sphere_OnDragging);
                    // BuildSupport reads the tip radius as half of this Distance.
                    gb1.Distance = m_h1 / 2;
                    m_GumbleH1.Add(gb1);
                    res = BuildSupport(false);

                    //Use for Gumball
                    if (m_GumbleH2 == null)
                        m_GumbleH2 = new List<Gumball1D>();

                    Gumball1D gb2 = new Gumball1D(m_pointDir, pt);
                    gb2.OnDragging += new EventHandler(gb2_OnDragging);
                    m_GumbleH2.Add(gb2);

                    RhinoDoc.ActiveDoc.Views.Redraw();
                }

                else if (get_rc == GetResult.Option)
                {
                    Rhino.Input.Custom.CommandLineOption option = gp.Option();
                    int opt = option.Index;
                    if (opt == op6)
                    {
                        // Removes the last tip, then trims each gumball list only if it is now
                        // longer than m_tips, keeping indices aligned for SetGumball and the drag
                        // handlers.
                        if (m_tips.Count > 0)
                            m_tips.RemoveAt(m_tips.Count - 1);
                        if (m_GumbleH1 != null && m_GumbleH1.Count > m_tips.Count)
                            m_GumbleH1.RemoveAt(m_GumbleH1.Count - 1);
                        if (m_GumbleH2 != null && m_GumbleH2.Count > m_tips.Count)
                            m_GumbleH2.RemoveAt(m_GumbleH2.Count - 1);
                    }

                    // Any of the three numeric options copies all three values, since the
                    // OptionDouble objects persist across passes.
                    if (opt == op2 || opt == op3 || opt == op4)
                    {
                        m_h1 = h1.CurrentValue;
                        m_d1 = d1.CurrentValue;
                        m_h2 = h2.CurrentValue;
                    }

                    if (opt == op1)
                    {
                        Rhino.Commands.Result rc = RhinoGet.GetPoint("Base :", false, out m_pointBase);
                    }

                    if (opt == op5)
                    {
                        m_flat = flat.CurrentValue;
                    }
                    res = BuildSupport(false);
                    RhinoDoc.ActiveDoc.Views.Redraw();
                }
            }

            // Without a picked base, the base goes straight below the junction at Z zero.
            if (m_pointBase == Point3d.Unset)
                m_pointBase = new Point3d(m_pointDir.X, m_pointDir.Y, 0);
            // The second point sits one radius out along X, so the gumball's Distance is half the
            // base diameter.
            m_GumbleBase = new Gumball1D(PointBase, new Point3d(PointBase.X + BottomDiameter / 2, PointBase.Y, PointBase.Z));
            m_GumbleBase.OnDragging += new EventHandler(GumbleBase_OnDragging);
            m_GumbleBase.OnChange += new EventHandler(m_GumbleBase_OnChange);
            m_gumbleD1 = new Gumball1D(m_pointDir, new Point3d(m_pointDir.X + m_h2 / 2, m_pointDir.Y, m_pointDir.Z));
            m_gumbleD1.OnDragging += new EventHandler(gb1_OnDragging);
            // Spans from base to junction; its Distance is the trunk length read by
            // m_gumbleD2_OnDragging.
            m_gumbleD2 = new Gumball1D(PointBase, m_pointDir);
            m_gumbleD2.OnDragging += new EventHandler(m_gumbleD2_OnDragging);
            m_GumbleMove = new GumballOnPlane(new Plane(PointBase, Vector3d.ZAxis));
            m_GumbleMove.OnDragging += new EventHandler(m_GumbleBase_OnDragging);

            m_GumbleMove.OnChange += new EventHandler(m_GumbleBase_OnChange1);

            // All gumballs now exist, which EnableGumballs requires.
            EnableGumballs(true);

            return true;
        }

        void m_GumbleBase_OnChange1(object sender, EventArgs e)
        {
           if (OnBottomDiameterChange != null)
            {
                this.OnBottomDiameterChange(this, null);
            }
        }

        void m_GumbleBase_OnChange(object sender, EventArgs e)
        {
             if (OnBottomDiameterChange != null)
            {
                this.OnBottomDiameterChange(this, null);
            }
        }

        /// <summary>
        /// Moves the whole support with the plane gumball. The translation is taken from the old
        /// base to the new origin before m_pointBase is overwritten. Example: base (0,0,0) dragged
        /// to (5,2,0) shifts both junction points by (5,2,0).
        /// </summary>
        void m_GumbleBase_OnDragging(object sender, EventArgs e)
        {
            Transform xform;
            Plane p = m_GumbleMove.CurrentPlane;
            xform = Transform.Translation(p.Origin - PointBase);
            m_pointDir.Transform(xform);
            m_pointDir2.Transform(xform);
           
            m_pointBase = m_GumbleMove.CurrentPlane.Origin;
            bool res = BuildSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Places the dragged tip on the line from the junction through its current position, at
        /// the gumball's Distance from the junction. Example: junction (0,0,10), tip (3,0,14),
        /// Distance 10: dir (0.6,0,0.8), new tip (6,0,18).
        /// </summary>
        void gb2_OnDragging(object sender, EventArgs e)
        {
            Gumball1D gb = sender as Gumball1D;
            int index = m_GumbleH2.IndexOf(gb);
            Point3d p = m_tips[index];
            Vector3d dir = p - m_pointDir;
            dir.Unitize();
            if (gb != null)
            {
                Vector3d moveDistance = gb.Distance * dir;
                Point3d p2 = m_pointDir;
                p2.Transform(Transform.Translation(moveDistance));
                m_tips[index] = p2;
            }

            bool res = BuildSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void Sphere_OnDragging(object sender, EventArgs e)
        {
            bool  res = BuildSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Pins the junction height to the base Z plus the dragged trunk length, keeping the
        /// junction's X and Y. Example: base Z 0, Distance 12: junction Z 12. Equal distances
        /// return early to skip a rebuild.
        /// </summary>
        void m_gumbleD2_OnDragging(object sender, EventArgs e)
        {
            double dist = m_pointDir.DistanceTo(PointBase);
            if (m_gumbleD2.Distance == dist)
                return;

            double old = m_gumbleD2.Distance;
            m_pointDir2 = new Point3d(m_pointDir.X, m_pointDir.Y, PointBase.Z + old);
            bool res = BuildSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// The gumball measures a radius, so the junction diameter is twice its Distance; an
        /// unchanged value skips the rebuild.
        /// </summary>
        void gb1_OnDragging(object sender, EventArgs e)
        {
            if (m_h2 == m_gumbleD1.Distance * 2)
                return;
            m_h2 = m_gumbleD1.Distance * 2;
            bool res = BuildSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void GumbleBase_OnDragging(object sender, EventArgs e)
        {
            if (BottomDiameter == m_GumbleBase.Distance * 2)
                return;
            m_d1 = m_GumbleBase.Distance * 2;
            bool res = BuildSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Moves every existing gumball onto the geometry just built, without changing the per-tip
        /// diameter gumballs' Distance. It relies on m_tips having at least as many entries as each
        /// per-tip gumball list.
        /// </summary>
        private void SetGumball()
        {
            if (m_GumbleH1 != null)
            {
                for (int i = 0; i < m_GumbleH1.Count; i++)
                {
                    Point3d p = m_tips[i];
                    Vector3d dir = p - m_pointDir;
                    bool res = dir.Unitize();
                    Plane pl1 = new Plane(p, dir);
                    pl1.ZAxis = pl1.XAxis;
                    res = m_GumbleH1[i].SetPlane(pl1);

                }
            }


            if (m_GumbleH2 != null)
            {
                for (int i = 0; i < m_GumbleH2.Count; i++)
                {
                    m_GumbleH2[i].SetValues(m_pointDir, m_tips[i]);

                }
            }

            if (m_gumbleD1 != null)
            {
                m_gumbleD1.SetValues(m_pointDir, new Point3d(m_pointDir.X + m_h2 / 2, m_pointDir.Y, m_pointDir.Z));

            }

            if (m_GumbleBase != null)
            {
                m_GumbleBase.SetValues(PointBase, new Point3d(PointBase.X + BottomDiameter / 2, PointBase.Y, PointBase.Z));
            }

            if (m_gumbleD2 != null)
            {
                m_gumbleD2.SetValues(PointBase, m_pointDir);
            }
        }

        /// <summary>
        /// Dereferences the four single gumballs without null checks, so it must run only after
        /// GetSupport has created them.
        /// </summary>
        public override void EnableGumballs(bool enable)
        {
            m_GumbleBase.EnableGumball = enable;
            m_gumbleD1.EnableGumball = enable;
            m_gumbleD2.EnableGumball = enable;
            m_GumbleMove.EnableGumball = enable;
            if (m_GumbleH1 != null)
                foreach (Gumball1D g in m_GumbleH1)
                {
                    if (g != null)
                        g.EnableGumball = enable;
                }
            if (m_GumbleH2 != null)
                foreach (Gumball1D g in m_GumbleH2)
                {
                    if (g != null)
                        g.EnableGumball = enable;
                }
        }

        /// <summary>
        /// forceClosed selects the capped, boolean-unioned build.
        /// </summary>
        internal override bool setBreps(bool forceClosed = false)
        {
            return BuildSupport(forceClosed);
        }

        /// <summary>
        /// Rebuilds Breps from the tips, the junction and the trunk. With holeMod, each part is
        /// capped into a solid and unioned; otherwise the open lofts and spheres are kept as
        /// separate pieces. Returns false, leaving Breps unchanged, if a circle cannot become a
        /// NURBS curve.
        /// </summary>
        internal bool BuildSupport(bool holeMod = false)
        {
            if(m_tips == null)
                return false;
            List<Brep> shapes = new List<Brep>();

            PointCloud pc = new PointCloud();
            pc.AddRange(m_tips);
            BoundingBox bb = pc.GetBoundingBox(true);
            // Junction choice: the pinned m_pointDir2 if set; otherwise the base XY, or the tips'
            // bounding-box centre XY without a base, at half the lowest tip's Z. Example: tips at
            // Z 20 and 30 under base (5,5,0): junction (5,5,10).
            Point3d bottomPoint = m_pointDir2 != Point3d.Unset ? m_pointDir2 : PointBase == Point3d.Unset ? new Point3d(bb.Center.X, bb.Center.Y, bb.Min.Z / 2) :
                new Point3d(PointBase.X, PointBase.Y, bb.Min.Z / 2);
           // The trunk's bottom circle is always at Z zero, whatever the base point's Z.
           Point3d plane = PointBase == Point3d.Unset ? new Point3d(bb.Center.X, bb.Center.Y, 0) : new Point3d(PointBase.X, PointBase.Y, 0);

            m_pointDir = bottomPoint;

            int i = 0;
            foreach (Point3d p in m_tips)
            {
                // A tip without its own gumball falls back to the shared m_h1 diameter.
                double r1 = m_h1 / 2;
                if (m_GumbleH1 != null)
                    if (m_GumbleH1.Count - 1 >= i)
                    {
                        r1 = m_GumbleH1[i].Distance / 2;
                    }
                Vector3d axe = new Vector3d(p - bottomPoint);

                // Both branch circles lie in planes normal to the tip-junction axis, so the loft
                // is a straight cone frustum along the branch.
                Plane plane2 = new Plane(p, axe);
                Circle o = new Circle(plane2, p, r1);
                Circle c = new Circle(plane2, bottomPoint, m_h2 / 2);
                NurbsCurve NurbsOP = o.ToNurbsCurve();
                NurbsCurve NurbsOC = c.ToNurbsCurve();
                if (NurbsOP == null)
                    return false;
                if (NurbsOC == null)
                    return false;
                List<Curve> curves = new List<Curve>() { NurbsOP.DuplicateCurve(), NurbsOC.DuplicateCurve() };
                Brep loft = null;
                if (Tools.CreateLoftBrep(curves.ToArray(), ref loft))
                {
                    if (loft != null)
                    {
                    Sphere sphere = new Sphere(p, r1 * 1.1);
                        NurbsSurface ns = sphere.ToNurbsSurface();
                        Brep s = ns.ToBrep();

                        // A branch whose union fails adds nothing to shapes.
                        if(holeMod)
                        {
                            List<Brep> union = new List<Brep>();
                            Brep solid = loft.DuplicateBrep();
                            solid = solid.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                            // Inward-facing solids are flipped so the boolean union treats them as
                            // solids.
                            if (solid.SolidOrientation == BrepSolidOrientation.Inward)
                                {
                                solid.Flip();
                                }
                            union.Add(solid);
                            if (m_flat)
                                union.Add(s);
                            Brep[] createUnion = Brep.CreateBooleanUnion(union.ToArray(), RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                            if (createUnion != null)
                                {
                                    shapes.AddRange(createUnion);
                                }
                            }
                        else
                        {
                            shapes.Add(loft.DuplicateBrep());
                            if (m_flat)
                                shapes.Add(s);
                        }
                    }
                }
                i++;
            }


            // This constructor lays the circles parallel to the world XY plane, so the trunk ends
            // are horizontal.
            Circle oz = new Circle(bottomPoint, m_h2 / 2);
            Circle oz2 = new Circle(plane, m_d1 / 2);
            NurbsCurve NurbsOZ = oz.ToNurbsCurve();
            NurbsCurve NurbsOZ2 = oz2.ToNurbsCurve();
            if (NurbsOZ == null)
                return false;
            if (NurbsOZ2 == null)
                return false;
            List<Curve> curves2 = new List<Curve>() { NurbsOZ.DuplicateCurve(), NurbsOZ2.DuplicateCurve() };
            Brep loft2 = null;
            if (Tools.CreateLoftBrep(curves2.ToArray(), ref loft2))
            {
                if (loft2 != null)
                {
                // Slightly smaller than the junction circle, so the sphere sits just inside the
                // branch and trunk ends.
                Sphere sphere2 = new Sphere(bottomPoint, m_h2 / 2 * 0.98);
                    NurbsSurface ns2 = sphere2.ToNurbsSurface();
                    Brep s2 = ns2.ToBrep();

                    if (holeMod)
                    {
                        List<Brep> union = new List<Brep>();
                        Brep solid = loft2.DuplicateBrep();
                        solid = solid.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                        if (solid.SolidOrientation == BrepSolidOrientation.Inward)
                        {
                            solid.Flip();
                        }
                        union.Add(s2);
                        union.Add(solid);
                        Brep[] createUnion = Brep.CreateBooleanUnion(union.ToArray(), RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                        if (createUnion != null)
                        {
                            shapes.AddRange(createUnion);
                        }
                    }
                    else
                    {
                        shapes.Add(loft2.DuplicateBrep());
                        shapes.Add(s2);

                    }
                }
            }
            // Puts the trunk and junction sphere ahead of the branches before the final union or
            // output.
            shapes.Reverse();
            if (holeMod)
            {
                // If the overall union fails, the separate pieces are kept rather than nothing.
                Brep[] union = Brep.CreateBooleanUnion(shapes.ToArray(), RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (union != null)
                    Breps = union;
                else
                    Breps = shapes.ToArray();
            }
            else
                Breps = shapes.ToArray();

            SetGumball();
            return true;
        }

        private void gp_DynamicDraw(object sender, GetPointDrawEventArgs e)
        {
            // Rebuilds only when the cursor moved beyond model tolerance. The cursor is added as a
            // tip just for this build and then removed, so Breps keeps the preview shape until the
            // next rebuild.
            if (m_onPoint.DistanceTo(e.CurrentPoint) > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
            {
                m_tips.Add(e.CurrentPoint);
                bool res = BuildSupport(false);
                m_tips.RemoveAt(m_tips.Count - 1);
            }
            if (Breps == null)
                return;

            foreach (Brep mesh in Breps)
            {
                e.Display.DrawBrepShaded(mesh, Tools.MaterialSupport);
            }

            m_onPoint = e.CurrentPoint;
        }
    }
}
