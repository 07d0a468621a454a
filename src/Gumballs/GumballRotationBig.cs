/*
 * Provides an interactive rotation handle in Rhino: a circle on a plane, a line from its center to
 * a draggable arrow point, and the arc from the plane's Y axis to that point, with the sweep kept
 * in _angle in degrees. Enabling it hooks the display pipeline's overlay drawing and turns this
 * mouse callback on. Each draw refreshes the pick tolerance from the view scale. Mouse moves use
 * that tolerance to set hover flags; a left press over a hover target starts a drag; moves during
 * the drag re-place the arrow, recompute _angle and raise OnDragging; release raises OnChange. A
 * double-click picks a new origin on the plane and rebuilds the circle so it passes through
 * _arrowCenter.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using Rhino;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;
namespace EvroTra.Gumballs
{
    public class GumballRotationBig : MouseCallback
    {

        /// <summary>
        /// Raised once when a left-button drag ends. OnDragging is raised on every mouse move
        /// during a drag and on every preview move of a double-click pick. Both pass null event
        /// args.
        /// </summary>
        public event EventHandler OnChange;
        public event EventHandler OnDragging;
        /// <summary>
        /// Point the circle is refitted to pass through whenever the origin or justification
        /// changes: the radius becomes the distance from the origin to this point, and the plane is
        /// turned so its Y axis aims at it.
        /// </summary>
        private Point3d _arrowCenter;
        private bool _enableGumball = false;

        /// <summary>
        /// True from a left press over a hover target until the left release; while set, mouse
        /// moves drag instead of hover-testing.
        /// </summary>
        private bool _draggingGumball = false;
        private bool _overGumballArrow = false;
        private bool _overGumballIndicator = false;
        private bool _overGumballCircle = false;
        /// <summary>
        /// Pick tolerance in world units, written only by ConduitDraw; it stays zero until the
        /// first draw, so no hover is detected before then.
        /// </summary>
        private double _gumballSelectionSize;

        private Color _color;
        private Color _colorOver;

        private double _circleRadius;
        private Circle _gumballCircle;
        /// <summary>
        /// Working plane; its Y axis is the zero direction for _angle. For Right justification it
        /// is flipped half a turn about its Y axis, which reverses its X axis and normal and so the
        /// direction angles run.
        /// </summary>
        private Plane _plane;
        /// <summary>
        /// Unflipped copy of the plane, used by Justify to rebuild _plane before deciding whether
        /// to flip it.
        /// </summary>
        private Plane _flippedPlane;
        private Point3d _arrowPoint;
        private Point3d _fillPoint;
        /// <summary>
        /// Polyline approximation of the whole circle, drawn dotted.
        /// </summary>
        private Polyline _gumballArrow;

        /// <summary>
        /// Arc from the Y-axis point to the arrow, or the whole circle when justification is
        /// Justify.
        /// </summary>
        private Curve _gumballCurve;

        /// <summary>
        /// Full sweep in degrees; with Center justification the arrow sits at half of it.
        /// </summary>
        private double _angle;

        private JustifyType _justify;

        /// <summary>
        /// Builds the circle and arrow at once from the given plane, radius and angle, with
        /// _justify still at its enum default.
        /// </summary>
        public GumballRotationBig(Plane pla, double circleRadius, double angletoFill,
            Point3d objectsCenter)
        {
            _arrowCenter = objectsCenter;
            this.Color = System.Drawing.Color.DarkBlue;
            this.ColorOver = System.Drawing.Color.YellowGreen;
            _plane = pla;
            _circleRadius = circleRadius;
            _flippedPlane = new Plane(pla);
            _angle = angletoFill;
            updateGumbalBig();
        }
        #region Properties

        public System.Drawing.Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        public System.Drawing.Color ColorOver
        {
            get { return _colorOver; }
            set { _colorOver = value; }
        }

        public double Angle
        {
            get { return _angle; }
            set
            {
                // Center justification places the arrow at half the stored angle, e.g. Angle = 90
                // puts it 45 degrees from the Y axis.
                double ang = value;
                _angle = value;
                if (_justify == JustifyType.Center)
                {
                    ang = ang / 2;
                }
                Point3d pnt = new Point3d(_plane.Origin);
                // Start at the Y-axis point on the circle, then turn it about the normal through
                // the origin by the angle.
                pnt.Transform(Transform.Translation(_plane.YAxis * _circleRadius));
                pnt.Transform(Transform.Rotation(RhinoMath.ToRadians(ang),
                    _plane.Normal, _plane.Origin));
                _arrowPoint = pnt;
                updateArrow();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }
        public double CircleRadius
        {
            get { return _circleRadius; }
            set
            {
                // Scales the existing geometry about the origin by the ratio of radii instead of
                // rebuilding it, e.g. going from radius 2 to 3 scales everything by 1.5.
                double scale = value / _circleRadius;
                Transform scaleTransform = Transform.Scale(_plane.Origin, scale);
                _circleRadius = value;
                _gumballCircle.Transform(scaleTransform);
                _gumballArrow.Transform(scaleTransform);
                _gumballCurve.Transform(scaleTransform);
                _arrowPoint.Transform(scaleTransform);
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }

        public Plane CurrentPlane
        {
            get { return _plane; }
            set
            {
                // The unflipped copy must be taken before the Right flip, so Justify can restore
                // it later.
                _plane = new Plane(value);
                _flippedPlane = new Plane(_plane);
                if (_justify == JustifyType.Right)
                {
                    _plane.Rotate(Math.PI, _plane.YAxis, _plane.Origin);
                }
                updateGumbalBig();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }

        public JustifyType Justify
        {
            get { return _justify; }
            set
            {
                _justify = value;
                // Rebuilds the plane from the unflipped copy but keeps the current origin, so
                // switching justification never moves the handle.
                Point3d origin = _plane.Origin;
                _plane = new Plane(_flippedPlane);
                _plane.Origin = origin;
                if (_justify == JustifyType.Right)
                {
                    bool test = _plane.Rotate(Math.PI, _plane.YAxis, _plane.Origin);
                }
                // Refits the circle through _arrowCenter: the radius becomes that distance, then
                // the plane is turned so its Y axis points at _arrowCenter.
                _circleRadius = _arrowCenter.DistanceTo(_plane.Origin);
                //update start and end
                double startAngle = Vector3d.VectorAngle(_plane.YAxis, _arrowCenter - _plane.Origin, _plane);
                bool rot = _plane.Rotate(startAngle, _plane.Normal, _plane.Origin);
                updateGumbalBig();
            }
        }

        public bool EnableGumball
        {
            get { return _enableGumball; }
            set
            {
                // Sets the base callback's Enabled flag and adds or removes the two display
                // handlers together, so mouse handling and drawing switch on and off as a pair.
                _enableGumball = value;
                this.Enabled = value;
                if (_enableGumball)
                {
                    Rhino.Display.DisplayPipeline.CalculateBoundingBox += ConduitCalculateBoundingBox;
                    Rhino.Display.DisplayPipeline.DrawOverlay += ConduitDraw;
                }
                else
                {
                    Rhino.Display.DisplayPipeline.CalculateBoundingBox -= ConduitCalculateBoundingBox;
                    Rhino.Display.DisplayPipeline.DrawOverlay -= ConduitDraw;
                }
            }
        }
        #endregion
        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            // Casts a ray through the cursor pixel and intersects it with the plane to get the
            // cursor's world point on the plane.
            Point p = e.ViewportPoint;
            Rhino.Geometry.Line vis_ray;
            bool test = e.View.ActiveViewport.GetFrustumLine(p.X, p.Y,
              out vis_ray);
            double t;
            bool intersect = Rhino.Geometry.Intersect.Intersection.LinePlane(
              vis_ray, _plane, out t);
            Rhino.Geometry.Point3d new_point = vis_ray.PointAt(t);

            if (!_draggingGumball)
            {
                //measuring distance from gumball
                double arrowDistance = _arrowPoint.DistanceTo(new_point);
                // Hover priority: the arrow point within the tolerance wins first, then the center
                // within twice the tolerance; otherwise one set flag is cleared per move. Redraw
                // happens only when a flag changes.
                double centerDistance = _plane.Origin.DistanceTo
                    (new_point);
                if (arrowDistance < _gumballSelectionSize)
                {
                    if (!_overGumballArrow)
                    {
                        _overGumballArrow = true;
                        e.View.Redraw();
                    }
                }
                else if (centerDistance < (_gumballSelectionSize * 2))
                {
                    // Also taken when coming straight from the arrow, so the arrow highlight is
                    // dropped as the indicator takes over.
                    if (!_overGumballIndicator || _overGumballArrow)
                    {
                        _overGumballArrow = false;
                        _overGumballIndicator = true;
                        e.View.Redraw();
                    }
                }
                else if (_overGumballArrow)
                {
                    _overGumballArrow = false;
                    e.View.Redraw();
                }
                else if (_overGumballCircle)
                {
                    _overGumballCircle = false;
                    e.View.Redraw();
                }
                else if (_overGumballIndicator)
                {
                    _overGumballIndicator = false;
                    e.View.Redraw();
                }
            }
            else if (intersect)
            {
                //dragging the handle
                if (_overGumballArrow)
                {
                    // Keeps the arrow on the circle by taking the circle point closest to the
                    // cursor.
                    _arrowPoint = _gumballCircle.ClosestPoint(new_point);
                    // Shift snaps the arrow to the nearest of the four points on the circle along
                    // the plane's positive and negative X and Y axes.
                    if (Control.ModifierKeys.HasFlag(Keys.Shift))
                    {
                        Point3d up = _plane.Origin; up.Transform(Transform.Translation(_plane.YAxis * _circleRadius));
                        Point3d right = _plane.Origin; right.Transform(Transform.Translation(_plane.XAxis * _circleRadius));
                        Point3d down = _plane.Origin; down.Transform(Transform.Translation(_plane.YAxis * -1 * _circleRadius));
                        Point3d left = _plane.Origin; left.Transform(Transform.Translation(_plane.XAxis * -1 * _circleRadius));
                        double distUp = new_point.DistanceTo(up);
                        double distRight = new_point.DistanceTo(right);
                        double distDown = new_point.DistanceTo(down);
                        double distLeft = new_point.DistanceTo(left);

                        // The checks run in order, so when two points tie exactly the later one
                        // (left last) wins.
                        double nearest = Math.Min(Math.Min(distUp, distRight), Math.Min(distDown, distLeft));
                        if (Math.Abs(distUp - nearest) < double.Epsilon)
                        {
                            _arrowPoint = up;
                        }
                        if (Math.Abs(distRight - nearest) < double.Epsilon)
                        {
                            _arrowPoint = right;
                        }
                        if (Math.Abs(distDown - nearest) < double.Epsilon)
                        {
                            _arrowPoint = down;
                        }
                        if (Math.Abs(distLeft - nearest) < double.Epsilon)
                        {
                            _arrowPoint = left;
                        }
                    }
                    updateArrow();
                }
                //set angle
                Vector3d v2 = _plane.YAxis;
                Vector3d v1 = _arrowPoint - _gumballCircle.Center;
                _angle = RhinoMath.ToDegrees(Vector3d.VectorAngle(v2, v1, _plane));
                if (_justify == JustifyType.Center)
                {
                    _angle *= 2;
                }
                e.View.Redraw();
                if (OnDragging != null) OnDragging(this, null);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            // Only the left button starts or ends a drag.
            if (e.Button != MouseButtons.Left) return;

            if (_overGumballArrow || _overGumballCircle || _overGumballIndicator)
            {
                // Cancelling keeps Rhino from also handling this press, e.g. starting a selection.
                e.Cancel = true;//stop to process this event in other rhino objects
                _draggingGumball = true;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseCallbackEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            // A release counts only when a drag is active, so OnChange fires once per drag.
            if (_draggingGumball)
            {
                e.Cancel = true;
                _draggingGumball = false;
                if (OnChange != null) OnChange(this, null);
            }
            base.OnMouseUp(e);
        }


        protected override void OnMouseDoubleClick(MouseCallbackEventArgs e)
        {
            // The construction plane, moved to the gumball origin, supplies the axes for
            // Shift-locking the picked origin.
            Rhino.Geometry.Plane plane = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionPlane();
            plane.Origin = _plane.Origin;
            GetPoint getPoint = new GetPoint();
            // The pick accepts a point or a typed number, constrained to the gumball plane, with
            // mouse moves reported to the handler below for a live preview.
            getPoint.AcceptPoint(true);
            getPoint.AcceptNumber(true, false);
            getPoint.Constrain(_plane, true);
            getPoint.InterruptMouseMove();
            getPoint.MouseMove += (object sender, GetPointMouseEventArgs mouseEvent) =>
            {
                Point3d point = mouseEvent.Point;
                point.Transform(Transform.PlanarProjection(_plane));
                // Shift keeps only the larger in-plane coordinate relative to the construction
                // plane, e.g. relative (3, 1) becomes (3, 0), so the origin moves along one axis.
                if (Control.ModifierKeys.HasFlag(Keys.Shift))
                {
                    Point3d relative;
                    plane.RemapToPlaneSpace(point, out relative);
                    if (Math.Abs(relative.X) > Math.Abs(relative.Y))
                    {
                        relative.Y = 0;
                    }
                    else
                    {
                        relative.X = 0;
                    }
                    point = plane.PointAt(relative.X, relative.Y);
                }
                // The preview writes the new origin into _plane immediately and refits the circle
                // through _arrowCenter, so the handle follows the cursor during the pick.
                _plane.Origin = point;
                _circleRadius = _arrowCenter.DistanceTo(_plane.Origin);
                //update start and end
                double startAngle = Vector3d.VectorAngle(_plane.YAxis, _arrowCenter - _plane.Origin, _plane);
                bool rot = _plane.Rotate(startAngle, _plane.Normal, _plane.Origin);
                updateGumbalBig();
                Vector3d v2 = _plane.YAxis;
                Vector3d v1 = _arrowPoint - _gumballCircle.Center;
                _angle = RhinoMath.ToDegrees(Vector3d.VectorAngle(v2, v1, _plane));
                if (_justify == JustifyType.Center)
                {
                    _angle *= 2;
                }
                e.View.Redraw();
                if (OnDragging != null) OnDragging(this, null);
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            };
            // The callback is disabled while GetPoint runs so its own hover and drag logic do not
            // react to the pick's mouse events.
            Enabled = false;
            GetResult ok = getPoint.Get();
            Enabled = true;
            // Only an accepted point is applied again, projected onto the plane without the Shift
            // lock; other results keep whatever the preview last set.
            if (ok == GetResult.Point)
            {
                Point3d point = getPoint.Point();
                point.Transform(Transform.PlanarProjection(_plane));
                _plane.Origin = point;
                _circleRadius = _arrowCenter.DistanceTo(_plane.Origin);
                //update start and end
                double startAngle = Vector3d.VectorAngle(_plane.YAxis, _arrowCenter - _plane.Origin, _plane);
                bool rot = _plane.Rotate(startAngle, _plane.Normal, _plane.Origin);
                updateGumbalBig();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
            getPoint.Dispose();
            // Recomputes _angle from the rebuilt arrow so it matches the geometry after the pick.
            Vector3d v22 = _plane.YAxis;
            Vector3d v11 = _arrowPoint - _gumballCircle.Center;
            _angle = RhinoMath.ToDegrees(Vector3d.VectorAngle(v22, v11, _plane));
            if (_justify == JustifyType.Center)
            {
                _angle *= 2;
            }
            base.OnMouseDoubleClick(e);
        }



        private void updateGumbalBig()
        {
            // The arrow starts at the circle center and is then translated out by a radius-long
            // vector turned from the Y axis.
            _gumballCircle = new Circle(_plane, _plane.Origin, _circleRadius);
            _arrowPoint = _gumballCircle.Center;
            if (_justify == JustifyType.Center)
            {
                // Center justification turns one vector by half the angle for the arrow and
                // another by the opposite half for _fillPoint, which splits the sweep evenly about
                // the Y axis.
                double angle = RhinoMath.ToRadians(_angle / 2.0);
                Vector3d v1 = _plane.YAxis * _circleRadius;
                Vector3d v2 = _plane.YAxis * _circleRadius;
                v1.Transform(Transform.Rotation(angle, _plane.Normal, _plane.Origin));
                v2.Transform(Transform.Rotation(-angle, _plane.Normal, _plane.Origin));
                _arrowPoint.Transform(Transform.Translation(v1));
                _fillPoint.Transform(Transform.Translation(v2));
            }
            else
            {
                // Other justifications turn the full angle from the Y axis.
                Vector3d v1 = _plane.YAxis * _circleRadius;
                v1.Transform(Transform.Rotation(RhinoMath.ToRadians(_angle), _plane.Normal,
                    _plane.Origin));
                _arrowPoint.Transform(Transform.Translation(v1));
            }
            updateArrow();
        }

        private void updateArrow()
        {
            // The circle is converted to NURBS so it can be turned into a polyline and trimmed by
            // parameter.
            NurbsCurve nurCurve = _gumballCircle.ToNurbsCurve();
            if (null != nurCurve)
            {
                PolylineCurve polyCrv = nurCurve.ToPolyline(40, 1, 1.0, 0.1, 0.1, 0.1, 0.1, 0.1, true);
                polyCrv.TryGetPolyline(out _gumballArrow);
                double s;
                // The Line built from a point and a vector ends at origin plus Y axis times
                // radius, the top of the circle; its curve parameter and the arrow's parameter
                // bound the drawn arc.
                nurCurve.ClosestPoint(new Line(_plane.Origin, _plane.YAxis * _circleRadius).To, out s);
                double e;
                nurCurve.ClosestPoint(_arrowPoint, out e);
                _gumballCurve = nurCurve;
                if (_justify != JustifyType.Justify)
                {
                    // If the trim fails, the whole circle is drawn.
                    _gumballCurve = nurCurve.Trim(s, e) ?? nurCurve;
                }
                if (_justify == JustifyType.Center)
                {
                    double t2;
                    nurCurve.ClosestPoint(_fillPoint, out t2);
                }
            }
        }

        public void ConduitCalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
        }

        //main draw
        public void ConduitDraw(object sender, DrawEventArgs e)
        {
            // Handle size tracks zoom: the scale is pixels per world unit measured at the world
            // origin, so 20 divided by it is the world length of about 20 pixels. For example, at
            // 4 pixels per unit the multiplier is 5 and the pick tolerance is 3.25 units. The
            // multiplier stays at 1 when the scale is unavailable or near zero.
            double pixelMultiplier = 1.0;
            double ptsOnScreen;
            if (e.Viewport.GetWorldToScreenScale(Point3d.Origin, out ptsOnScreen))
            {
                //do not deviede for 0
                if (ptsOnScreen > RhinoMath.SqrtEpsilon)
                {
                    pixelMultiplier = 20 / ptsOnScreen;
                    _gumballSelectionSize = pixelMultiplier * 0.65;
                }
            }





            // The center indicator is a cylinder with radius two thirds and height one third of
            // the multiplier, standing on the plane at the origin.
            Circle sCircle = new Circle(_plane, _plane.Origin, (pixelMultiplier / 3.0) * 2);
            Cylinder cCylinder = new Cylinder(sCircle, (pixelMultiplier / 3.0));
            Line l_first = new Line(_gumballCircle.Center, _arrowPoint);
            if (_gumballCurve != null)
                e.Display.DrawCurve(_gumballCurve, Color.Purple, 3);

            if (_gumballArrow != null)
                e.Display.DrawDottedPolyline(_gumballArrow, Color.IndianRed, false);
            // In Justify mode only the circle and indicator are drawn, with no radius line or
            // arrow point.
            if (_justify != JustifyType.Justify)
            {
                e.Display.DrawLine(l_first, Color.Firebrick, 2);
            }

            // Hovering the arrow shows a yellow arrow point; otherwise it is red. The indicator
            // turns yellow only while hovered itself.
            if (_overGumballArrow)
            {
                if (_justify != JustifyType.Justify)
                {
                    e.Display.DrawPoint(_arrowPoint, PointStyle.ActivePoint, 2, Color.Yellow);
                }
                e.Display.DrawBrepShaded(cCylinder.ToBrep(true, true), new DisplayMaterial(Color.Beige));
            }
            else if (_overGumballIndicator)
            {
                if (_justify != JustifyType.Justify)
                {
                    e.Display.DrawPoint(_arrowPoint, PointStyle.ActivePoint, 2, Color.Red);
                }
                e.Display.DrawBrepShaded(cCylinder.ToBrep(true, true), new DisplayMaterial(Color.Yellow));
            }
            else
            {
                if (_justify != JustifyType.Justify)
                {
                    e.Display.DrawPoint(_arrowPoint, PointStyle.ActivePoint, 2, Color.Red);
                }
                e.Display.DrawBrepShaded(cCylinder.ToBrep(true, true), new DisplayMaterial(Color.Beige));
            }
        }
    }
}
