/*
 * Keeps a second-ring curve sized around a circle of the given diameter, using three offsets: Top,
 * Mid and Bottom. The offsets can be set through properties or dragged with three one-dimensional
 * gumballs. Every setter and every drag calls UpdateProfile, which places the gumballs on the
 * circle and duplicates the profile curve. It then rotates, centres, scales and moves that copy so
 * its extreme points sit at the offset positions, and stores it as CurveSecondRing. Enabling hooks
 * display events that draw the curve and include it in bounding boxes, and a gumball change raises
 * OnChange.
 */
using System;
using System.Linq;

using Rhino;
using Rhino.Geometry;

#region "Old Notes"
//Class that gets the geometry to modify for the preliminary second ring for detailed profile
#endregion

namespace EvroTra
{
    public class SecondRing
    {
        #region "Propiedades de la clase"   

        //variables del segundo anillo
        private double m_SRBottom = 1;
        /// <summary>
        /// Result of the last UpdateProfile that ran to the end. It stays null until one does, and
        /// it keeps its previous value when a later run returns early.
        /// </summary>
        private Curve m_SRCurve = null;
        /// <summary>
        /// Full diameter of the reference circle. Exactly 0 makes UpdateProfile return at once.
        /// </summary>
        private double m_SRDiameter;

        //variables de los gumballs
        private bool m_SREnabled = false;
        /// <summary>
        /// Created by UpdateProfile on its first run with a non-zero diameter and reused
        /// afterwards. Later updates only move their origins.
        /// </summary>
        private Gumballs.Gumball1D m_SRGumball_Bottom = null;
        private Gumballs.Gumball1D m_SRGumball_Mid = null;
        private Gumballs.Gumball1D m_SRGumball_Top = null;
        private double m_SRMid = 1;
        private Geometry.SecondRingProfile m_SRProfile;
        private double m_SRTop = 1;

        //Variables del evento
        public event EventHandler OnChange;

        #endregion

        #region "Constructor"

        /// <summary>
        /// UpdateProfile runs at once, so with a non-zero diameter the three gumballs already
        /// exist, enabled and subscribed. Display handlers are hooked only when Enable is set to
        /// true.
        /// </summary>
        public SecondRing(double diameter, Geometry.SecondRingProfile profile)
        {
            m_SRDiameter = diameter;
            m_SRProfile = profile;

            m_SRTop = 1;
            m_SRMid = 1;
            m_SRBottom = 1;

            UpdateProfile();
        }

        #endregion

        #region "2-Prop-Enabled"

        public bool Enable
        {
            get
            {
                return m_SREnabled;
            }
            set
            {
                m_SREnabled = value;
                if (m_SREnabled)
                {
                    // If any gumball is missing, UpdateProfile creates it, for example when the
                    // diameter was 0 at construction. Otherwise each gumball is re-enabled and its
                    // handlers are removed and re-added, so enabling again leaves one subscription
                    // of each.
                    if ((m_SRGumball_Top == null) || (m_SRGumball_Mid == null) || (m_SRGumball_Bottom == null))
                    {
                        UpdateProfile();
                    }
                    else
                    {
                        m_SRGumball_Top.EnableGumball = true;
                        m_SRGumball_Top.OnDragging -= new EventHandler(m_SRGumball_Top_OnDragging);
                        m_SRGumball_Top.OnChange -= new EventHandler(m_SRGumball_Top_OnChange);
                        m_SRGumball_Top.OnDragging += new EventHandler(m_SRGumball_Top_OnDragging);
                        m_SRGumball_Top.OnChange += new EventHandler(m_SRGumball_Top_OnChange);

                        m_SRGumball_Mid.EnableGumball = true;
                        m_SRGumball_Mid.OnDragging -= new EventHandler(m_SRGumball_Mid_OnDragging);
                        m_SRGumball_Mid.OnChange -= new EventHandler(m_SRGumball_Mid_OnChange);
                        m_SRGumball_Mid.OnDragging += new EventHandler(m_SRGumball_Mid_OnDragging);
                        m_SRGumball_Mid.OnChange += new EventHandler(m_SRGumball_Mid_OnChange);

                        m_SRGumball_Bottom.EnableGumball = true;
                        m_SRGumball_Bottom.OnDragging -= new EventHandler(m_SRGumball_Bottom_OnDragging);
                        m_SRGumball_Bottom.OnChange -= new EventHandler(m_SRGumball_Bottom_OnChange);
                        m_SRGumball_Bottom.OnDragging += new EventHandler(m_SRGumball_Bottom_OnDragging);
                        m_SRGumball_Bottom.OnChange += new EventHandler(m_SRGumball_Bottom_OnChange);
                    }

                    // The overlay draws the curve, and the two bounding-box hooks keep it inside
                    // the view's clipping and zoom extents.
                    Rhino.Display.DisplayPipeline.DrawOverlay +=
                        new EventHandler<Rhino.Display.DrawEventArgs>(DisplayPipeline_DrawOverlay);

                    Rhino.Display.DisplayPipeline.CalculateBoundingBox +=
                        new EventHandler<Rhino.Display.CalculateBoundingBoxEventArgs>(DisplayPipeline_CalculateBoundingBox);
                    Rhino.Display.DisplayPipeline.CalculateBoundingBoxZoomExtents +=
                        new EventHandler<Rhino.Display.CalculateBoundingBoxEventArgs>(DisplayPipeline_CalculateBoundingBoxZoomExtents);
                }
                else
                {
                    // Display hooks are removed first. Then each gumball that exists is
                    // unsubscribed and disabled; the null checks cover a ring whose diameter has
                    // always been 0.
                    Rhino.Display.DisplayPipeline.DrawOverlay -=
                        new EventHandler<Rhino.Display.DrawEventArgs>(DisplayPipeline_DrawOverlay);

                    Rhino.Display.DisplayPipeline.CalculateBoundingBox -=
                        new EventHandler<Rhino.Display.CalculateBoundingBoxEventArgs>(DisplayPipeline_CalculateBoundingBox);
                    Rhino.Display.DisplayPipeline.CalculateBoundingBoxZoomExtents -=
                        new EventHandler<Rhino.Display.CalculateBoundingBoxEventArgs>(DisplayPipeline_CalculateBoundingBoxZoomExtents);

                    if (m_SRGumball_Top != null)
                    {
                        m_SRGumball_Top.OnDragging -= new EventHandler(m_SRGumball_Top_OnDragging);
                        m_SRGumball_Top.OnChange -= new EventHandler(m_SRGumball_Top_OnChange);
                        m_SRGumball_Top.EnableGumball = false;
                    }

                    if (m_SRGumball_Mid != null)
                    {
                        m_SRGumball_Mid.OnDragging -= new EventHandler(m_SRGumball_Mid_OnDragging);
                        m_SRGumball_Mid.OnChange -= new EventHandler(m_SRGumball_Mid_OnChange);
                        m_SRGumball_Mid.EnableGumball = false;
                    }

                    if (m_SRGumball_Bottom != null)
                    {
                        m_SRGumball_Bottom.OnDragging -= new EventHandler(m_SRGumball_Bottom_OnDragging);
                        m_SRGumball_Bottom.OnChange -= new EventHandler(m_SRGumball_Bottom_OnChange);
                        m_SRGumball_Bottom.EnableGumball = false;
                    }
                }

                
            }
        }

        #endregion

        #region "3-Prop-CurveSecondRing"
        public Curve CurveSecondRing
        {
            get
            {
                return m_SRCurve;
            }
        }
        #endregion

        #region "4-5-6-7"

        /// <summary>
        /// Setting Top, Mid or Bottom rebuilds the curve at once. Values are stored as given, and a
        /// negative offset shrinks the ring inside the circle.
        /// </summary>
        public double Top
        {
            get
            {
                return m_SRTop;
            }
            set
            {
                m_SRTop = value;
                UpdateProfile();
            }
        }

        public double Mid
        {
            get
            {
                return m_SRMid;
            }

            set
            {
                m_SRMid = value;
                UpdateProfile();
            }
        }

        public double Bottom
        {
            get
            {
                return m_SRBottom;
            }
            set
            {
                m_SRBottom = value;
                UpdateProfile();
            }
        }

        #endregion

        #region "Método GetDistanceToCurve"

        /// <summary>
        /// Get the distance from the axis A = Plane.WorldZX
        /// from the curve of the 2nd ring to the axis
        /// </summary>
        /// <param name="plane">The plane that cuts the curve and the axis</param>
        /// <returns>the distance between the curve and the axis</returns>
        public double GetDistanceToCurve(Plane plane)
        {
            //Get the plane to revolve the ring
            Circle axixPlane = new Circle(Plane.WorldZX, m_SRDiameter / 2);
            // Reference circle of radius Diameter/2 lying in the world ZX plane around the origin.
            // It is converted to NURBS so it can be intersected the same way as the ring curve.
            NurbsCurve axixPlaneC = axixPlane.ToNurbsCurve();

            // -1 signals a missing curve or a missing intersection. A real distance is never
            // negative, so callers can test for it.
            if (m_SRCurve == null)
            { return -1; }

            //intersect the curve with the plane
            Rhino.Geometry.Intersect.CurveIntersections Intersections =
                Rhino.Geometry.Intersect.Intersection.CurvePlane
                (m_SRCurve, plane, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            //intersect the axis with the plane
            Rhino.Geometry.Intersect.CurveIntersections axisIntersections =
               Rhino.Geometry.Intersect.Intersection.CurvePlane
               (axixPlaneC, plane, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            // Only the first curve hit is used, and the nearest circle hit is measured against it.
            // Example: diameter 10 cut by the world YZ plane, with the curve hit at (0,0,7), gives
            // circle hits at z = 5 and z = -5 and a result of 2.
            if (Intersections.Count < 1)
            { return -1; }
            if (axisIntersections.Count < 1)
            { return -1; }

            //get the intersection point with the curve
            Point3d dCP = Intersections[0].PointA;

            //get the distnace to the axis on the same side
            return axisIntersections.Min(i => dCP.DistanceTo(i.PointA));
        }

        #endregion

        #region "Propiedad SecondRingProfile"

        /// <summary>
        /// Replacing the profile rebuilds the curve from the new profile's curve.
        /// </summary>
        public Geometry.SecondRingProfile SecondRingProfile
        {
            get
            {
                return m_SRProfile;
            }

            set
            {
                m_SRProfile = value;
                UpdateProfile();
            }
        }


        #endregion

        #region "Propiedad Diameter"

        /// <summary>
        /// Changing the diameter rebuilds the curve and moves the gumball origins onto the new
        /// circle.
        /// </summary>
        public double Diameter
        {
            get
            {
                return m_SRDiameter;
            }

            set
            {
                m_SRDiameter = value;
                UpdateProfile();
            }
        }

        #endregion

        #region "Private Methods"

        #region "Generadores Gumball y UpDate"

        /// <summary>
        /// Each drag copies the gumball's distance into its offset and rebuilds, so the curve
        /// follows the handle live. UpdateProfile then writes the same value back to the gumball.
        /// </summary>
        private void m_SRGumball_Top_OnDragging(object sender, EventArgs e)
        {
            m_SRTop = m_SRGumball_Top.Distance;
            UpdateProfile();
        }

        private void m_SRGumball_Mid_OnDragging(object sender, EventArgs e)
        {
            m_SRMid = m_SRGumball_Mid.Distance;
            UpdateProfile();
        }

        private void m_SRGumball_Bottom_OnDragging(object sender, EventArgs e)
        {
            m_SRBottom = m_SRGumball_Bottom.Distance;
            UpdateProfile();
        }
        /// <summary>
        /// The UpdateProfile() method that performs a lot of Rhino Geometry work behaving as a sort of 
        /// invisible macro that work as a unique gizmo behind the scenes.
        /// </summary>
        private void UpdateProfile()
        {
            // A zero diameter skips everything, including gumball creation, so the gumballs stay
            // null until a non-zero diameter arrives.
            if (System.Math.Abs(Diameter - 0) < double.Epsilon)
            {
                return;
            }
            #region "Plano y Gumballs"
            // Handles sit on the circle. Top is at (0,0,rad) facing +Z. Bottom is at (0,0,-rad),
            // where WorldXY is flipped so its normal faces -Z. Middle is at (rad,0,0) on the world
            // YZ plane, whose normal is +X.
            double rad = Diameter / 2;

            //generate the top plane
            Plane planeTop = Plane.WorldXY;
            planeTop.Origin = new Point3d(0, 0, rad);

            //generate the bottom plane
            Plane planeBottom = Plane.WorldXY;
            planeBottom.Flip();
            planeBottom.Origin = new Point3d(0, 0, -rad);

            //generate the plane yz
            Plane planeXY = Plane.WorldYZ;
            planeXY.Origin = new Point3d(rad, 0, 0);

            // Each gumball is built once with its plane and colour: top and bottom blue, middle
            // red. Later runs only move the origin, so the orientation set here stays.
            if (m_SRGumball_Top == null)
            {
                //create the Top gumball
                m_SRGumball_Top = new Gumballs.Gumball1D(
                    planeTop, Gumballs.Gumball1D.Gumball1DMode.Length);
                m_SRGumball_Top.ColorMode = Gumballs.Gumball1D.GumballColorMode.Blue;

                m_SRGumball_Top.OnDragging += new EventHandler(m_SRGumball_Top_OnDragging);
                m_SRGumball_Top.OnChange += new EventHandler(m_SRGumball_Top_OnChange);
                m_SRGumball_Top.EnableGumball = true;
            }
            else
            {
                m_SRGumball_Top.Origin = planeTop.Origin;
            }

            if (m_SRGumball_Mid == null)
            {
                //create the Middle gumball
                m_SRGumball_Mid = new Gumballs.Gumball1D(
                    planeXY, Gumballs.Gumball1D.Gumball1DMode.Length);
                m_SRGumball_Mid.ColorMode = Gumballs.Gumball1D.GumballColorMode.Red;

                m_SRGumball_Mid.OnDragging += new EventHandler(m_SRGumball_Mid_OnDragging);
                m_SRGumball_Mid.OnChange += new EventHandler(m_SRGumball_Mid_OnChange);

                m_SRGumball_Mid.EnableGumball = true;
            }
            else
            {
                m_SRGumball_Mid.Origin = planeXY.Origin;
            }


            if (m_SRGumball_Bottom == null)
            {
                //create the Bottom gumball
                m_SRGumball_Bottom = new Gumballs.Gumball1D(
                    planeBottom, Gumballs.Gumball1D.Gumball1DMode.Length);
                m_SRGumball_Bottom.ColorMode = Gumballs.Gumball1D.GumballColorMode.Blue;

                m_SRGumball_Bottom.OnDragging += new EventHandler(m_SRGumball_Bottom_OnDragging);
                m_SRGumball_Bottom.OnChange += new EventHandler(m_SRGumball_Bottom_OnChange);
                m_SRGumball_Bottom.EnableGumball = true;
            }
            else
            {
                m_SRGumball_Bottom.Origin = planeBottom.Origin;
            }
            #endregion
            //carga las distancias de los gumballs
            m_SRGumball_Top.Distance = this.Top;
            m_SRGumball_Mid.Distance = this.Mid;
            m_SRGumball_Bottom.Distance = this.Bottom;

            #region "Secondring Proccess"
            //Ring edges
            Curve curve = this.SecondRingProfile.Curve.DuplicateCurve();

            if (curve == null)
            { return; }

            //rotar la curva a que mire a los lados, antes estaba mirando al frente
            bool rotateCurve = curve.Transform(
                Transform.PlaneToPlane(
                    Plane.WorldXY,
                    Plane.WorldZX));
            //rotar la curva a que mire hacia abajo
            bool rotateCurve2 = curve.Transform(
                Rhino.Geometry.Transform.Rotation(
                    -System.Math.PI / 2,
                    Vector3d.YAxis,
                    Rhino.Geometry.Point3d.Origin));

            //centrar la curva en el origen
            Rhino.Geometry.BoundingBox bb = curve.GetBoundingBox(true);
            Rhino.Geometry.Transform transCenter = Rhino.Geometry.Transform.Translation(
                new Rhino.Geometry.Vector3d(-bb.Center.X, -bb.Center.Y, -bb.Center.Z));
            bool moveToCenter = curve.Transform(transCenter);
            #region "Sizing"
            //Calcular las alturas y anchos de los anillos

            //altura final
            double TopFinal1 = Diameter + Top + Bottom;
            double TopFinal = Diameter + Mid + Mid;

            //calcular los planos
            Point3d originSecondTop = new Point3d(0, 0, rad + Top);
            Point3d originSecondMid = new Point3d(rad + Mid, 0, 0);

            #region "Eje Z"
            //Escalar lado Z
            Rhino.Geometry.Intersect.CurveIntersections Intersections;

            Intersections = Rhino.Geometry.Intersect.Intersection.CurvePlane(
                curve,
                Plane.WorldYZ,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            // The curve must cross world YZ exactly twice, at top and bottom. Otherwise the update
            // stops and the previous curve is kept.
            if (Intersections.Count != 2)
            { return; }
            double InitialLength1 = Intersections[0].PointA.DistanceTo(Intersections[1].PointA);
            // Scales along Z only, by target / current span. Example: a span of 4 with a target of
            // 13 gives a factor of 3.25, while X and Y stay unchanged.
            Transform scale = Transform.Scale(
                Plane.WorldXY, 1, 1,
                TopFinal1 / InitialLength1);
            bool Escalado = curve.Transform(scale);
            #endregion
            #region "Mover en Z"
            //intersectar para conseguir los puntos
            Intersections = Rhino.Geometry.Intersect.Intersection.CurvePlane(
                curve,
                Plane.WorldYZ,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            if (Intersections.Count != 2)
            { return; }
            // After re-intersecting, the higher of the two points is moved onto originSecondTop.
            // Both points lie at x = 0, so this move changes only Y and Z.
            Point3d P1Z = Intersections[0].PointA;
            if (Intersections[1].PointA.Z > Intersections[0].PointA.Z)
            {
                P1Z = Intersections[1].PointA;
            }
            //mover la curva para que el punto superior en z coincida con el previo
            Transform transToOriginSecondZ =
                Transform.Translation(
                originSecondTop - P1Z);
            bool movecurveZ = curve.Transform(transToOriginSecondZ);
            #endregion

            #region "Eje X"
            //Escalar lado X
            Intersections = Rhino.Geometry.Intersect.Intersection.CurvePlane(
                curve,
                Rhino.Geometry.Plane.WorldXY,
                Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            if (Intersections.Count != 2)
            { return; }
            double InitialLength2 = Intersections[0].PointA.DistanceTo(Intersections[1].PointA);
            // Scales along X only, to Diameter + 2·Mid over the measured width.
            Rhino.Geometry.Transform scale2 = Rhino.Geometry.Transform.Scale(
                Rhino.Geometry.Plane.WorldXY, TopFinal / InitialLength2,
                1, 1);

            bool Escalado2 = curve.Transform(scale2);

            Intersections = Rhino.Geometry.Intersect.Intersection.CurvePlane(
                curve,
                Rhino.Geometry.Plane.WorldXY,
                Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            if (Intersections.Count != 2)
            { return; }

            //get the two points of intersection
            Point3d P1X = Intersections[0].PointA;
            // The point with the larger X is moved onto originSecondMid. It lies at z = 0, so the
            // vertical placement set above is kept.
            if (Intersections[1].PointA.X > Intersections[0].PointA.X)
            {
                P1X = Intersections[1].PointA;
            }
            //mover la curva para que el punto puesto palante en x coincida con el previo
            Transform transToOriginSecondX =
                Transform.Translation(
                originSecondMid - P1X);
            bool movecurveX = curve.Transform(transToOriginSecondX);

            #endregion
            #endregion "Sizing"
            // Assigned only after every step succeeds, so CurveSecondRing never holds a partly
            // transformed curve.
            m_SRCurve = curve;
            #endregion
        }
        #endregion
    
        #region "Revaluacion geometria"
        #region "Gumball click up"
        /// <summary>
        /// A gumball change is passed on as OnChange, with this ring as sender and null args. The
        /// curve is already current from the drag updates.
        /// </summary>
        void m_SRGumball_Bottom_OnChange(object sender, EventArgs e)
        {
            if (this.OnChange != null) OnChange(this, null);
        }

        void m_SRGumball_Mid_OnChange(object sender, EventArgs e)
        {
            if (this.OnChange != null) OnChange(this, null);
        }

        void m_SRGumball_Top_OnChange(object sender, EventArgs e)
        {
            if (this.OnChange != null) OnChange(this, null);
        }
        #endregion"Gumball click up"
        #region "Compute"
        public void Compute()
        {
            if (m_SRCurve != null)
            {
                Curve dCurve = m_SRCurve.DuplicateCurve();
            }
        }
        #endregion"Compute"
        #region "Display change Limits"

        /// <summary>
        /// Both bounding-box hooks add the curve's box, computed with GetBoundingBox(false), so the
        /// viewport neither clips the overlay nor leaves it out of zoom extents.
        /// </summary>
        void DisplayPipeline_CalculateBoundingBoxZoomExtents(object sender, Rhino.Display.CalculateBoundingBoxEventArgs e)
        {
            if (CurveSecondRing != null)
            {
                e.IncludeBoundingBox(CurveSecondRing.GetBoundingBox(false));
            }
        }

        void DisplayPipeline_CalculateBoundingBox(object sender, Rhino.Display.CalculateBoundingBoxEventArgs e)
        {
            if (CurveSecondRing != null)
            {
                e.IncludeBoundingBox(CurveSecondRing.GetBoundingBox(false));
            }

        }

        /// <summary>
        /// Drawn in crimson with thickness 2 on every redraw while the ring is enabled and a curve
        /// exists.
        /// </summary>
        void DisplayPipeline_DrawOverlay(object sender, Rhino.Display.DrawEventArgs e)
        {
            if (CurveSecondRing != null)
            {
                e.Display.DrawCurve(CurveSecondRing, System.Drawing.Color.Crimson, 2);
            }
        }
        #endregion "Display change Limits"

        #endregion
        #endregion
    }
}
