/*
 * Builds a closed planar profile curve from a library template and shows it in the Rhino viewport
 * with a gumball for resizing. Changes to height, width, thickness, template or plane run
 * UpdateCurve. UpdateCurve normalizes the template to a unit box, scales it, then either thickens
 * it or closes it with a straight segment. It places the result on the profile plane, moves the
 * seam, pushes the curve to the gumball and raises OnChange. The gumball handlers copy positive X
 * and Y values back into width and height and rebuild the curve. Enable and Disable add and remove
 * the static display pipeline handlers that draw the curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Input;
using Rhino.Input.Custom;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Ring profile with gumball
    /// </summary>
	public class RingProfile
    {

        #region members

		private System.Drawing.Color m_color;
		private Curve m_curve;
		/// <summary>
		/// Gumball that reports the profile's X and Y extents; UpdateCurve hands it each rebuilt
		/// curve and plane through SetValues.
		/// </summary>
		private Display.Gumball.GumballProfile2D m_gumball;
        private double m_height;
        private Plane m_plane;
        private double m_thickness;
        private double m_width;
        /// <summary>
        /// Template whose Curve is copied and reshaped on every rebuild; the template itself is not
        /// modified.
        /// </summary>
        private ProfileTemplateCurve m_profileType;

        /// <summary>
        /// OnChange is raised at the end of each UpdateCurve that gets past the unset-plane check;
        /// OnDrag is raised only from gumball_OnChange, after its rebuild.
        /// </summary>
        public event EventHandler OnChange;
        public event EventHandler OnDrag;

        private bool m_bReverse;
        double m_dblRail1;
        double m_dblRail2;

        #endregion

        #region constructor

        /// <summary>
        /// With Plane.Unset, UpdateCurve returns at once, so m_curve stays null and the gumball is
        /// created with a null curve until a plane is assigned.
        /// </summary>
        public RingProfile()
        {
            m_plane = Plane.Unset;
            m_profileType = Kernel.LibraryProfiles.Profiles[0];
            m_height = 1;
            m_width = 1;
            m_thickness = 0;
            Color = System.Drawing.Color.Black;
            // Runs before the gumball exists, so the SetValues step is skipped here.
            UpdateCurve();
            m_gumball = new Display.Gumball.GumballProfile2D(Curve);
            m_gumball.OnChange += gumball_OnChange;
            m_gumball.OnDrag += new EventHandler(m_gumball_OnDrag);
            m_gumball.EnableGumball = true;
            Enable();
        }

        public RingProfile(Plane plane)
        {
            m_plane = plane;
            m_profileType = Kernel.LibraryProfiles.Profiles[0];
            m_height = 1;
            m_width = 1;
            m_thickness = 0;
            Color = System.Drawing.Color.Black;
            UpdateCurve();
            m_gumball = new Display.Gumball.GumballProfile2D(m_curve);
            m_gumball.OnChange += gumball_OnChange;
            m_gumball.OnDrag += new EventHandler(m_gumball_OnDrag);
            m_gumball.EnableGumball = true;
            Enable();
        }

        public RingProfile(ProfileTemplateCurve curve)
        {
            m_plane = Plane.Unset;
            m_profileType = curve;
            m_height = 1;
            m_width = 1;
            m_thickness = 0;
            Color = System.Drawing.Color.Black;
            UpdateCurve();
            m_gumball = new Display.Gumball.GumballProfile2D(m_curve);
            m_gumball.OnChange += gumball_OnChange;
            m_gumball.OnDrag += new EventHandler(m_gumball_OnDrag);
            m_gumball.EnableGumball = true;
            Enable();
        }

        /// <summary>
        /// The chained constructor already built the curve from the first library profile; this
        /// rebuilds it with the given template, and each longer overload rebuilds once more.
        /// </summary>
        public RingProfile(Plane plane, ProfileTemplateCurve profile)
            : this(plane)
        {
            m_profileType = profile;
            UpdateCurve();
        }

        public RingProfile(Plane plane, ProfileTemplateCurve profile, double height, double witdh)
            : this(plane, profile)
        {
            m_height = height;
            m_width = witdh;
            UpdateCurve();
        }

        public RingProfile(Plane plane, ProfileTemplateCurve profile, double height, double witdh, double thickness, System.Drawing.Color color)
            : this(plane, profile, height, witdh)
        {
            m_thickness = thickness;
            m_color = color;
            UpdateCurve();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Profile color
        /// </summary>
        public System.Drawing.Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>
        /// Profle geometry curve
        /// </summary>
        public Curve Curve
        {
            // Rebuilds lazily; still returns null while the plane is unset.
            get
            {
                if (m_curve == null)
                    UpdateCurve();
                return m_curve;
            }
        }

        /// <summary>
        /// Profile Height
        /// </summary>
        public double Heigth
        {
            get { return m_height; }
            set
            {
                // double.Epsilon is the smallest positive double, so only an exactly equal value
                // skips the rebuild.
                if (Math.Abs(m_height - value) < double.Epsilon)
                    return;
                m_height = value;
                UpdateCurve();
            }
        }

        /// <summary>
        /// Profile Width
        /// </summary>
        public double Witdh
        {
            get { return m_width; }
            set
            {
                if (Math.Abs(m_width - value) < double.Epsilon)
                    return;
                m_width = value;
                UpdateCurve();
            }
        }

        /// <summary>
        /// Profile Thickness
        /// </summary>
        public double Thickness
        {
            get { return m_thickness; }
            set
            {
                if (Math.Abs(m_thickness - value) < double.Epsilon)
                    return;
                m_thickness = value;
                UpdateCurve();
            }
        }
        
        /// <summary>
        /// Only stored and copied by Duplicate; UpdateCurve does not read it.
        /// </summary>
        public bool Reverse
        {
            get { return m_bReverse; }
            set { m_bReverse = value; }
        }

        /// <summary>
        /// Profile type
        /// </summary>
        public ProfileTemplateCurve ProfileCurve
        {
            get { return m_profileType; }
            set
            {
                m_profileType = value;
                UpdateCurve();
            }
        }

        /// <summary>
        /// Stored only; neither rail value is used in building the curve or copied by Duplicate.
        /// </summary>
        public double DbltRail1
        {
            get { return m_dblRail1; }
            set { m_dblRail1 = value; }
        }

        public double DbltRail2
        {
            get { return m_dblRail2; }
            set { m_dblRail2 = value; }
        }

        /// <summary>
        /// Profile Plane
        /// </summary>
        public Plane Plane
        {
            get { return m_plane; }
            set
            {
                // Assigning an equal plane skips the rebuild and the OnChange event.
                if (m_plane == value)
                    return;
                m_plane = value;
                UpdateCurve();
            }
        }

        #endregion

        #region private event

        /// <summary>
        /// Zero or negative gumball values are ignored, so width and height stay positive. The
        /// fields are written directly, bypassing the property equality checks, and the curve is
        /// always rebuilt.
        /// </summary>
        void m_gumball_OnDrag(object sender, EventArgs e)
        {
            if (m_gumball.Y > 0)
                m_height = m_gumball.Y;
            if (m_gumball.X > 0)
                m_width = m_gumball.X;
            UpdateCurve();
        }
        #endregion

        #region public functions

        /// <summary>
        /// Subscribes to the static Rhino display events; each call without a matching Disable adds
        /// another handler pair.
        /// </summary>
        public void Enable()
        {
            Rhino.Display.DisplayPipeline.CalculateBoundingBox += DisplayPipeline_CalculateBoundingBox;
            Rhino.Display.DisplayPipeline.PostDrawObjects += DisplayPipeline_PostDrawObjects;
            if (m_gumball != null)
                m_gumball.EnableGumball = true;
        }

        /// <summary>
        /// Disable the shape
        /// </summary>
        public void Disable()
        {
            Rhino.Display.DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
            Rhino.Display.DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
            if (m_gumball != null)
                m_gumball.EnableGumball = false;
        }

        #endregion

        #region private functions

        /// <summary>
        /// Update Curve
        /// </summary>
        private void UpdateCurve()
        {
            // Without a plane there is nowhere to place the profile, so the existing curve is left
            // as it is.
            if (m_plane == Plane.Unset)
                return;

            var curve = m_profileType.Curve.DuplicateCurve();
            var bb = curve.GetBoundingBox(true);
            // Anchor at the bottom-center of the bounding box. Example: a box spanning X 2..6 and
            // Y 1..3 gives anchor (4,1), and after translation it spans X -2..2 and Y 0..2.
            Point3d min = new Point3d(bb.Center.X, bb.Min.Y, bb.Min.Z);

            curve.Translate(-min.X, -min.Y, -min.Z);
            bb = curve.GetBoundingBox(true);

            // d is the box width along X and e its height along Y. Scaling by 1/d and 1/e gives a
            // 1 by 1 box, and scaling by width and height then sizes it. Example: d=4, e=2, width
            // 3, height 5 gives a 3 by 5 profile. Both scales are about the world origin, so the
            // bottom-center stays at the origin.
            double d = bb.Min.DistanceTo(new Point3d(bb.Max.X, bb.Min.Y, bb.Min.Z));
            double e = bb.Min.DistanceTo(new Point3d(bb.Min.X, bb.Max.Y, bb.Min.Z));
            double a = (1.0 / d);
            double b = (1.0 / e);
            bool result = curve.Transform(Transform.Scale(Plane.WorldXY, a, b, 1));
            result = curve.Transform(Transform.Scale(Plane.WorldXY, m_width, m_height, 1));

            if (Math.Abs(m_thickness - 0) > double.Epsilon)
            {
                Curve r;
                Curve offset1;
                Curve offset2;
                // If thickening fails, the thickness is reset to zero, so the closing branch below
                // also runs.
                if (!Tools.Geometry.CurveThickness(curve, m_thickness, out r, out offset1, out offset2))
                    m_thickness = 0;
                curve = r;
            }
            
            // With zero thickness, the open profile is closed by a straight segment from its end
            // back to its start. The joined curve is used only when the join yields exactly one
            // curve.
            if (Math.Abs(m_thickness - 0) < double.Epsilon)
            {
                var extra = new Line(curve.PointAtEnd, curve.PointAtStart);
                var extracurve = extra.ToNurbsCurve().DuplicateCurve();
                var lst = new List<Curve>();
                lst.Add(extracurve);
                lst.Add(curve);
                var crvs = Curve.JoinCurves(lst);
                if (crvs != null)
                    if (crvs.Count() == 1)
                        curve = crvs[0];
            }

            // Maps world XY onto the profile plane, so the bottom-center anchor lands on the plane
            // origin.
            result = curve.Transform(Transform.PlaneToPlane(Rhino.Geometry.Plane.WorldXY, m_plane));
           
            m_curve = curve.DuplicateCurve();
            
            if (m_thickness > 0)
            {
                // This plane contains the profile plane's Y and Z axes, so its normal is the
                // profile's X axis and it cuts the profile along its vertical center line. The hit
                // nearest the origin becomes the seam, using the active document's absolute
                // tolerance.
                var plane = new Plane(m_plane.Origin, m_plane.YAxis, m_plane.ZAxis);
                var interceptions = Intersection.CurvePlane(m_curve, plane, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                var i = double.MaxValue;
                Point3d pintoi = Point3d.Unset;
                foreach (IntersectionEvent point in interceptions)
                {
                    if (((Point3d)point.PointA).DistanceTo(m_plane.Origin) < i)
                    {
                        i = ((Point3d)point.PointA).DistanceTo(m_plane.Origin);
                        pintoi = point.PointA;
                    }
                }
                // If nothing intersects, the seam is left where it is.
                if(pintoi != Point3d.Unset)
                {
                    double s;
                    result = m_curve.ClosestPoint(pintoi, out s);
                    result = m_curve.ChangeClosedCurveSeam(s);
                }

            }
            else
            {
                // Without thickness, the seam goes to the point nearest the plane origin, which is
                // the bottom-center anchor.
                double t1;
                result = m_curve.ClosestPoint(m_plane.Origin, out t1);
                result = m_curve.ChangeClosedCurveSeam(t1);
            }
            // Keeps the gumball aligned with the new curve; the event is raised with null
            // arguments.
            if (m_gumball != null)
                result = m_gumball.SetValues(m_curve, m_plane);
            if (OnChange != null)
                OnChange(this, null);
        }

        /// <summary>
        /// Same update as the drag handler, followed by raising this profile's OnDrag.
        /// </summary>
        void gumball_OnChange(object sender, EventArgs e)
        {
            if (m_gumball.Y > 0)
                m_height = m_gumball.Y;
            if (m_gumball.X > 0)
                m_width = m_gumball.X;
            UpdateCurve();
            if (OnDrag != null)
                OnDrag(this, null);
        }

        /// <summary>
        /// Detaches from the gumball and calls Disable to stop drawing. Because m_gumball is null
        /// by then, Disable skips the gumball step.
        /// </summary>
        public void Dispose()
        {
            m_profileType = null;
            m_gumball.OnChange -= gumball_OnChange;
            m_gumball.EnableGumball = false;
            m_gumball = null;
            m_curve = null;
            Disable();
        }

        /// <summary>
        /// Rebuilds through the full constructor and also copies Reverse. Rail values and event
        /// subscribers are not carried over.
        /// </summary>
        public RingProfile Duplicate()
        {
            var i = new RingProfile(m_plane, m_profileType, m_height, m_width, m_thickness, m_color);
            i.Reverse = Reverse;
            return i;
        }

        #endregion

        #region private display

        /// <summary>
        /// Adds the preview curve to the view's bounding box so zooming and clipping take it into
        /// account.
        /// </summary>
        void DisplayPipeline_CalculateBoundingBox(object sender, Rhino.Display.CalculateBoundingBoxEventArgs e)
        {
            if (m_curve != null)
                e.IncludeBoundingBox(m_curve.GetBoundingBox(false));
        }

        void DisplayPipeline_PostDrawObjects(object sender, Rhino.Display.DrawEventArgs e)
        {
            // Drawn after the document objects, in the profile color with a line thickness of 5.
            if (m_curve != null)
                e.Display.DrawCurve(m_curve, m_color, 5);
        }

        #endregion

    }
}
