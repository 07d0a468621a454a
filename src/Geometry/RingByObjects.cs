/*
 * Previews a ring made by bending a set of breps along a circle and lets the user shape it with
 * two gumballs. A one-dimensional gumball's Distance sets the circle's diameter. A gumball sliding
 * on the circle sets an open angle, which cuts a gap into the circle to give the flow rail in
 * m_curve. Compute rebuilds the circle and rail, and UpdateMesh mirrors and flows the stored breps
 * onto that rail. Gumball drags call Compute only, while gumball releases and the mirror setters
 * also call UpdateMesh. Enable hooks the display pipeline and gumball events so the rail and
 * flowed breps are drawn and kept in view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using EvroTra.Gumballs;
using Rhino;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Ring built by flowing objects along a circle.
    /// </summary>
    public class RingByObjects
    {
        #region Fields
        /// <summary>
        /// The Distance of this gumball is what Compute reads for the diameter, so dragging it or
        /// setting Diameter both resize the circle.
        /// </summary>
        private readonly EvroTra.Gumballs.Gumball1D m_gumball1d;
        /// <summary>
        /// Purple with 0.5 transparency.
        /// </summary>
        public Rhino.Display.DisplayMaterial DisplayMaterial;
        /// <summary>
        /// The full circle in Plane, half-turned about world Y in Compute; the on-curve gumball
        /// runs on it.
        /// </summary>
        private Rhino.Geometry.Circle m_circle;
        /// <summary>
        /// The rail that breps are flowed onto: either the whole circle or an arc with a gap.
        /// </summary>
        private Rhino.Geometry.Curve m_curve;
        private double m_diameter;
        private bool m_enable;
        private List<Rhino.Geometry.Brep> m_flowedBreps;
        private EvroTra.Gumballs.GumballOnCurve m_gumballOnCurve;
        private Rhino.Geometry.Mesh m_meshPreview;
        private Rhino.Geometry.Mesh m_originalMesh;
        private bool m_mirrorX;
        private bool m_mirrorY;
        /// <summary>
        /// Open angle in degrees; the gap cut from the circle is twice this value.
        /// </summary>
        private double m_openAngleValue;
        private List<Rhino.Geometry.Brep> m_originalBreps;
        private Plane m_plane;
        private string m_region;
        private string m_size;
        /// <summary>
        /// Union of the flowed breps' boxes, reported to the viewport so the preview is not
        /// clipped.
        /// </summary>
        private Rhino.Geometry.BoundingBox m_flowBoundingBox;
        #endregion

        #region Initializers
        public RingByObjects(Plane plane)
        {
            // The second argument is the transparency.
            DisplayMaterial = new DisplayMaterial(Color.Purple, 0.5);
            m_plane = plane;
            var worldYZ = Plane.WorldZX;
            worldYZ.Flip();
            // The gumball is created before Compute runs, because Compute reads its Distance for
            // the radius.
            m_gumball1d = new EvroTra.Gumballs.Gumball1D(Plane.WorldYZ,EvroTra.Gumballs.Gumball1D.Gumball1DMode.LengthFromMiddle);
            m_originalBreps = new List<Brep>();
            m_flowedBreps = new List<Brep>();
            // Gives an initial gap of 0.2 degrees.
            m_openAngleValue = 0.100;
            Compute();
        }
        #endregion

        #region Events
        public event System.EventHandler OnChangeDiameter;
        public event System.EventHandler OnChangeAngle;
        #endregion

        #region Diameter
        public double Diameter
        {
            get { return m_diameter; }
            // Pushes the value into the gumball first, because Compute takes the radius from the
            // gumball and not from m_diameter.
            set
            {
                m_diameter = value;
                m_gumball1d.Distance = m_diameter;
                Compute();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }
        #endregion

        #region OpenAngle

        public double OpenAngle
        {
            get { return m_openAngleValue; }
            // Moves the on-curve gumball to the matching spot on the circle and rebuilds the rail;
            // the breps are not reflowed here.
            set
            {
                m_openAngleValue = value;
                Rhino.Geometry.Point3d pt1 = m_plane.Origin;
                // Starts from the point one radius along the plane's X axis, then turns it by the
                // open angle about the plane's Z axis through its origin.
                pt1.Transform(Rhino.Geometry.Transform.Translation(m_plane.XAxis * ( m_diameter / 2)));
                pt1.Transform(Rhino.Geometry.Transform.Rotation(RhinoMath.ToRadians(m_openAngleValue), m_plane.ZAxis, m_plane.Origin));
                double t;
                // The closest circle parameter to that point becomes the gumball's position.
                bool success = m_circle.ClosestParameter(pt1, out t);
                m_gumballOnCurve.T = t;
                Compute();
            }
        }
        #endregion

        #region Plane
        /// <summary>
        /// Setting the plane rebuilds the circle and rail only; flowed breps stay as they are until
        /// UpdateMesh runs.
        /// </summary>
        public Plane Plane { get { return m_plane; } set { m_plane = value; Compute(); } }
        #endregion

        #region Region
        public string Region { get { return m_region; } set { m_region = value; Compute(); } }
        #endregion

        #region Size
        public string Size { get { return m_size; } set { m_size = value; Compute(); } }
        #endregion

        #region Enable
        public bool Enable
        {
            get
            {
                return m_enable;
            }
            set
            {
                // Handlers are added on each assignment of true and removed on each false, so true
                // and false should alternate to keep one subscription each.
                m_enable = value;
                m_gumball1d.EnableGumball = m_enable;
                // The on-curve gumball exists only after Compute has built a circle curve.
                if (m_gumballOnCurve != null)
                {
                    m_gumballOnCurve.EnableGumball = m_enable;
                }
                if (m_enable)
                {
                    DisplayPipeline.PostDrawObjects += DisplayPipeline_PostDrawObjects;
                    DisplayPipeline.CalculateBoundingBox += DisplayPipeline_CalculateBoundingBox;
                    DisplayPipeline.CalculateBoundingBoxZoomExtents += DisplayPipeline_CalculateBoundingBoxZoomExtents;
                    m_gumball1d.OnDragging += m_gumball1d_OnDragging;
                    m_gumball1d.OnChange += m_gumball1d_OnChange;
                }
                else
                {
                    DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
                    DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
                    DisplayPipeline.CalculateBoundingBoxZoomExtents -= DisplayPipeline_CalculateBoundingBoxZoomExtents;
                    m_gumball1d.OnDragging -= m_gumball1d_OnDragging;
                    m_gumball1d.OnChange -= m_gumball1d_OnChange;
                }
            }
        }
        #endregion

        #region Curve
        public Curve Curve { get { return m_curve; } }
        #endregion

        #region FlowedBreps
        public List<Brep> FlowedBreps { get { return m_flowedBreps; } }
        #endregion

        #region MirrorX

        public bool MirrorX
        {
            get { return m_mirrorX; }
            // Mirroring changes the flowed result, so both the rail and the flow are rebuilt
            // before redrawing.
            set
            {
                m_mirrorX = value;
                Compute();
                UpdateMesh();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }
        #endregion

        #region MirrorY
        public bool MirrorY
        {
            get { return m_mirrorY; }
            set
            {
                m_mirrorY = value;
                Compute();
                UpdateMesh();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Keeps the given breps as the flow source, builds a coarse combined mesh from copies of
        /// them, then rebuilds the rail and the flow.
        /// </summary>
        public void SetOriginalBreps(List<Brep> breps)
        {
            m_originalBreps = new List<Brep>();
            m_originalBreps.AddRange(breps);
            m_originalMesh = new Mesh();
            foreach (var brep in breps)
            {
                Brep duplic = brep.DuplicateBrep();
                // Copies whose solid faces point inward are flipped before meshing; the caller's
                // breps are not changed.
                if (duplic.SolidOrientation == BrepSolidOrientation.Inward)
                {
                    duplic.Flip();
                }
                var meshs = Rhino.Geometry.Mesh.CreateFromBrep(duplic, Rhino.Geometry.MeshingParameters.Coarse);
                if (meshs == null)
                {
                    // Breps that give no mesh are skipped without error.
                    continue;
                }
                foreach (var mesh in meshs)
                {
                    m_originalMesh.Append(mesh);
                }
            }
            Compute();
            UpdateMesh();
        }

        /// <summary>
        /// Rebuilds the circle and the rail from the gumball's distance and OpenAngle, and creates
        /// the on-curve gumball on the first call that gets a curve.
        /// </summary>
        public void Compute()
        {

            // The gumball distance is the diameter, so the radius is half of it.
            m_circle = new Circle(Plane, m_gumball1d.Distance / 2);

            // Half turn about world Y through the world origin, not through the plane's origin.
            bool success = m_circle.Transform(Rhino.Geometry.Transform.Rotation(Math.PI, Rhino.Geometry.Vector3d.YAxis, Rhino.Geometry.Point3d.Origin));
            if (m_gumballOnCurve == null)
            {
                NurbsCurve curve = m_circle.ToNurbsCurve();
                if (curve == null)
                {
                    return;
                }
                // Event handlers are wired only here, once, so later calls only replace the
                // gumball's curve.
                m_gumballOnCurve = new GumballOnCurve(curve);
                m_gumballOnCurve.OnDragging += m_gumballOnCurve_OnDragging;
                m_gumballOnCurve.OnChange += m_gumballOnCurve_OnChange;
            }
            else
            {
                m_gumballOnCurve.SetCurve(m_circle.ToNurbsCurve());
            }
            Plane.WorldXY.Translate(new Vector3d(0, 0, m_diameter / 2));

            if (OpenAngle > 0)
            {
                var circle = m_circle;
                success = circle.Transform(Rhino.Geometry.Transform.Rotation(Math.PI, Rhino.Geometry.Vector3d.YAxis, Rhino.Geometry.Point3d.Origin));
                // Worked example: OpenAngle 0.1 gives angle 0.2, start 0.1° ≈ 0.001745 rad and end
                // 2π − 0.001745. The arc leaves out a 0.2° gap centered on the circle's parameter
                // 0.
                var angle = OpenAngle * 2;
                var alpha = Math.PI / 180;
                var start = (alpha * angle) / 2;
                var end = (2 * Math.PI) - ((alpha * angle) / 2);
                Rhino.Geometry.Interval section = new Interval(start, end);
                var arc = new Rhino.Geometry.Arc(circle, section);
                m_curve = arc.ToNurbsCurve();
            }
            else
            {
                m_curve = m_circle.ToNurbsCurve();
            }
        }

        /// <summary>
        /// Releasing the on-curve gumball rebuilds the rail and reflows the breps.
        /// </summary>
        void m_gumballOnCurve_OnChange(object sender, EventArgs e)
        {
            Compute();
            UpdateMesh();
        }

        /// <summary>
        /// Mirrors copies of the source breps about their box center and flows them from a straight
        /// baseline onto m_curve. It does nothing when there are no source breps.
        /// </summary>
        void UpdateMesh()
        {
            Rhino.Geometry.BoundingBox boundingBox = Rhino.Geometry.BoundingBox.Empty;
            if (m_originalBreps != null)
            {
                if (m_originalBreps.Count > 0)
                {
                    foreach (var brep in m_originalBreps)
                    {
                        var brepBouning = brep.GetBoundingBox(true);
                        boundingBox.Union(brepBouning);
                    }
                    // The mirror planes pass through the center of the source breps' box and use
                    // world XY axes.
                    var plane = Plane.WorldXY;
                    plane.Origin = boundingBox.Center;
                    // Unset marks "no transform", so unmirrored copies are left untouched.
                    var transform = Rhino.Geometry.Transform.Unset;
                    if (m_mirrorX)
                    {
                        transform = Rhino.Geometry.Transform.Mirror(plane.Origin, plane.XAxis);
                    }
                    if (m_mirrorY)
                    {
                        if (transform != Rhino.Geometry.Transform.Unset)
                        {
                            // With both flags set, the two mirrors are combined into one
                            // transform.
                            transform *= Rhino.Geometry.Transform.Mirror(plane.Origin, plane.YAxis);
                        }
                        else
                        {
                            transform = Rhino.Geometry.Transform.Mirror(plane.Origin, plane.YAxis);
                        }

                    }



                    List<Brep> flowBreps = new List<Brep>();
                    foreach (var brep in m_originalBreps)
                    {
                        var dupBrep = brep.DuplicateBrep();

                        if (transform != Transform.Unset)
                        {
                            var success = dupBrep.Transform(transform);
                        }

                        flowBreps.Add(dupBrep);
                    }

                    // Mirrored boxes are merged into the same box, so the baseline covers the
                    // originals and the copies.
                    foreach (var brep in flowBreps)
                    {
                        var brepBouning = brep.GetBoundingBox(true);
                        boundingBox.Union(brepBouning);
                    }

                    // Baseline runs along X at the box's mid Y and lowest Z. For example, box min
                    // (0,−5,2) and max (40,5,8) give a line from (0,0,2) to (40,0,2).
                    var boundingBoxFromCenter = new Point3d(boundingBox.Min);
                    var boundingBoxMax = new Point3d(boundingBox.Max);

                    boundingBoxFromCenter.Y = boundingBox.Center.Y;
                    boundingBoxMax.Y = boundingBox.Center.Y;

                    boundingBoxMax.Z = boundingBoxFromCenter.Z;

                    var line = new Rhino.Geometry.LineCurve(boundingBoxFromCenter, boundingBoxMax);
                    var flowCurve = line.ToNurbsCurve();

                    // The gapped arc or full circle is the target rail for the flow.
                    var tube = m_curve.ToNurbsCurve();

                    List<Plane> planes;
                    var newFlowBreps = Tools.Geometry.FlowByCurve(flowBreps, flowCurve, tube, 0.01, Rhino.RhinoDoc.ActiveDoc, false, out planes);

                    // The result list is replaced rather than cleared, so the drawing code never
                    // sees a half-filled list.
                    m_flowedBreps = new List<Brep>();
                    var bb = Rhino.Geometry.BoundingBox.Empty;
                    foreach (var b in newFlowBreps)
                    {
                        m_flowedBreps.Add(b);
                        bb.Union(b.GetBoundingBox(true));
                    }

                    m_flowBoundingBox = bb;
                }
            }
        }

        #endregion

        #region Events
        void m_gumball1d_OnDragging(object sender, EventArgs e)
        {
            // Diameter's setter already recomputes and redraws; dragging updates only the rail,
            // and reflowing waits for release.
            Diameter = m_gumball1d.Distance;
            Compute();
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void m_gumball1d_OnChange(object sender, EventArgs e)
        {
            // On release the breps are reflowed, and listeners are told with null event args.
            Compute();
            UpdateMesh();
            if (OnChangeDiameter != null)
            {
                OnChangeDiameter(this, null);
            }
        }

        /// <summary>
        /// Turns the dragged position back into an angle and feeds it through OpenAngle, which sets
        /// the gumball's T and recomputes.
        /// </summary>
        void m_gumballOnCurve_OnDragging(object sender, EventArgs e)
        {
            var newCircle = m_circle.ToNurbsCurve();


            Point3d ptatGumb = newCircle.PointAt(m_gumballOnCurve.T);

            // The angle is measured in degrees between world Z and the vector from the world
            // origin to the gumball point.
            OpenAngle = Rhino.RhinoMath.ToDegrees(Vector3d.VectorAngle(Plane.WorldXY.ZAxis, new Vector3d(ptatGumb)));
            if (OnChangeAngle != null)
            {
                OnChangeAngle(this, null);
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Zoom extents takes in the rail, full circle, preview mesh and flow box, so the whole
        /// preview fits the view.
        /// </summary>
        void DisplayPipeline_CalculateBoundingBoxZoomExtents(object sender, CalculateBoundingBoxEventArgs e)
        {
            if (m_curve != null)
                e.IncludeBoundingBox(m_curve.GetBoundingBox(true));

            e.IncludeBoundingBox(m_circle.ToNurbsCurve().GetBoundingBox(true));

            if (m_meshPreview != null)
            {
                e.IncludeBoundingBox(m_meshPreview.GetBoundingBox(true));
            }
            e.IncludeBoundingBox(m_flowBoundingBox);
        }

        /// <summary>
        /// Keeps clipping planes wide enough for the rail, circle, preview mesh and flowed breps.
        /// </summary>
        void DisplayPipeline_CalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            if (m_curve != null)
                e.IncludeBoundingBox(m_curve.GetBoundingBox(true));
            e.IncludeBoundingBox(m_flowBoundingBox);
            var circle = m_circle.ToNurbsCurve();
            if (circle != null)
            {
                e.IncludeBoundingBox(circle.GetBoundingBox(true));
            }
            if (m_meshPreview != null)
            {
                e.IncludeBoundingBox(m_meshPreview.GetBoundingBox(true));
            }
        }

        /// <summary>
        /// Draws the rail in red, 2 pixels wide, and each flowed brep shaded with a new default
        /// material rather than the DisplayMaterial field.
        /// </summary>
        void DisplayPipeline_PostDrawObjects(object sender, DrawEventArgs e)
        {
            if (m_curve != null)
                e.Display.DrawCurve(this.m_curve, Color.Red, 2);
            if (m_flowedBreps != null)
            {
                foreach (Brep brep in m_flowedBreps)
                {
                    e.Display.DrawBrepShaded(brep, new Rhino.Display.DisplayMaterial());
                }
            }
        }

        #endregion
    }
}
