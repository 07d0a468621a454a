/*
 * Places a profile curve on a frame perpendicular to an operation curve and lets the user resize
 * it in Rhino viewports with two drag handles. The profile is first scaled to unit width and
 * height. reCalculate then maps it onto the frame and stretches it by _offset along the frame's X
 * axis and _height along its Y axis, and Update measures the drawn curve back into those two
 * values and puts the handles at those distances from the frame origin. Mouse callbacks detect
 * hovering near a handle, run a constrained point pick on press and, on release, turn the picked
 * point into new sizes, rebuild the profile and raise onChange. The handles and profile are drawn
 * only while EnableGumball is on, through display pipeline handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using System.Drawing;
using Rhino;
using System.Windows.Forms;
using Rhino.UI;
using Rhino.Input.Custom;
using Rhino.Input;
using Rhino.Display;

namespace RhinoEmboss.Kernel.Gumballs
{
    public class GumballProfile : MouseCallback
    {
        public event EventHandler onChange;

        /// <summary>
        /// Point the frame's X axis is aimed at; reCalculate flattens it to Z = 0 before taking the
        /// direction from o_startPoint.
        /// </summary>
        Point3d a_mousePoint =  new Point3d();

        Color ColorA = Color.Purple;
        /// <summary>
        /// Translucent variant of ColorA with alpha 100 of 255, kept in step by the Color setter.
        /// </summary>
        Color ColorOpacity = Color.FromArgb(100, Color.Purple);

        /// <summary>
        /// End of the drawn profile with the greater world Y, set by reCalculate; GetGumballPoints
        /// copies its Z into the aim point.
        /// </summary>
        Point3d a_startPoint;
        /// <summary>
        /// Point near the operation curve; reCalculate places the frame at the curve's closest
        /// point to it.
        /// </summary>
        Point3d o_startPoint;

        Curve _drawingCurve;
        Curve _CurveProfile;
        Curve _CurveOperation;

        bool _Gumball = false;
        bool _filp = false;

		Plane _plane;
		BoundingBox _boundingBox;

		double _offset = 1.0;
		double _height = 1.0;
		Line _aLine;
		Line _oLine;

        Point3d _aPoint;
        Point3d _oPoint;

        /// <summary>
        /// True while the cursor is near the offset handle (_aPoint).
        /// </summary>
        bool _onGumball = false;
        /// <summary>
        /// True while the cursor is near the height handle (_oPoint).
        /// </summary>
        bool _oMove = false;
        /// <summary>
        /// True from mouse down until mouse up during a drag; it freezes both hover flags so they
        /// keep naming the handle being dragged.
        /// </summary>
        bool _aMove = false;

        GetPoint beGetPoint;

		#region Constructor

		/// <summary>
		/// Creates a new gumball profile.
		/// </summary>
		/// <param name="curveProfile">Profile curve to place on the operation curve.</param>
		/// <param name="CurveOperation">Curve the profile is placed on.</param>
		public GumballProfile(Curve curveProfile, Curve CurveOperation)
		{
			_offset = 1;
			_height = 1;

			_CurveProfile = MoveProfileToOrigin(curveProfile);

			_drawingCurve = _CurveProfile.DuplicateCurve();

			_CurveOperation = CurveOperation;

			// The first pass runs with default start points so that a_startPoint exists, because
			// GetGumballPoints reads its Z.
			reCalculate();

			var gumballPoints = GetGumballPoints(_CurveOperation);

			o_startPoint = gumballPoints.Key;
			a_mousePoint = gumballPoints.Value;

			reCalculate();

			// Re-derives _offset and _height from the drawn curve and places both handles.
			var update = Update();
		}

		#endregion

		#region Properties

		public bool Filp
		{
			get { return _filp; }
			set { _filp = value; }
		}

		public Color Color
		{
			get
			{
				return ColorA;
			}
			set
			{
				ColorA = value;
				ColorOpacity = Color.FromArgb(100, ColorA);
			}
		}

		public Plane Plane
		{
			get
			{
				return _plane;
			}
			set
			{
				_plane = value;
			}
		}

		public Curve CurveProfile
		{
			get
			{
				return _drawingCurve;
			}
			set
			{
				_CurveProfile = MoveProfileToOrigin(value);
				_drawingCurve = _CurveProfile.DuplicateCurve();

				reCalculate();
			}
		}

        public Curve CurveOperation
        {
            set
            {
                _CurveOperation = value;
                reCalculate();
            }
        }

        public double Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
                reCalculate();
                // Update overwrites _offset with the width it measures on the rebuilt curve, which
                // equals the value set here because the stored profile has unit width.
                var update = Update();
            }
        }

        /// <summary>
        /// A negative value sets Filp and stores the magnitude, so -2 gives a height of 2 drawn on
        /// the reversed Y side.
        /// </summary>
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (value < 0)
                {
                    if (!Filp)
                        Filp = true;
                }
                else
                {
                    if (Filp)
                        Filp = false;
                }

                _height = Math.Abs(value);
                reCalculate();
                var update = Update();
            }
        }
		#endregion

		#region Functions

		/// <summary>
		/// Measures the drawn profile in the frame's own coordinates: the curve is mapped from
		/// _plane to WorldXY, so its bounding box X extent becomes _offset and its Y extent becomes
		/// _height. The box is then mapped back, and the handles go to origin + X·offset and origin
		/// + Y·height. Example: a unit profile scaled to 3 by 0.5 gives _offset 3, _height 0.5, and
		/// handles 3 units along X and 0.5 units along Y.
		/// </summary>
		private bool Update()
		{
			if (_drawingCurve == null)
				return false;

			var curve = _drawingCurve.DuplicateCurve();

			curve.Transform(Transform.PlaneToPlane(_plane, Plane.WorldXY));

			_boundingBox = curve.GetBoundingBox(true);

			_offset = _boundingBox.Min.DistanceTo(new Point3d(_boundingBox.Max.X, _boundingBox.Min.Y, _boundingBox.Min.Z));
			_height = _boundingBox.Min.DistanceTo(new Point3d(_boundingBox.Min.X, _boundingBox.Max.Y, _boundingBox.Min.Z));

			_boundingBox.Transform(Transform.PlaneToPlane(Plane.WorldXY, _plane));

			var XAxis = _plane.XAxis;
			XAxis.Unitize();

			var YAxis = _plane.YAxis;
			YAxis.Unitize();

			_aPoint = _plane.Origin;
			_oPoint = _plane.Origin;

			_aPoint.Transform(Transform.Translation(XAxis * _offset));
			_oPoint.Transform(Transform.Translation(YAxis * _height));

			RhinoDoc.ActiveDoc.Views.Redraw();

			return true;
		}

		/// <summary>
		/// Scales the profile about the world origin by 1/width and 1/height, so a 4 by 2 profile
		/// becomes 1 by 1; it is not translated. The width and height must be nonzero, otherwise
		/// the factors are infinite.
		/// </summary>
		private Curve MoveProfileToOrigin(Curve drawingCurve)
        {
            Plane plane = Plane.WorldXY;
            Curve curveToMove = drawingCurve.DuplicateCurve();

            BoundingBox bbox = drawingCurve.GetBoundingBox(true);

            double offset = Math.Abs(bbox.Min.X - bbox.Max.X);
            double height = Math.Abs(bbox.Min.Y - bbox.Max.Y);

            var uniformXYScale = 1.0 / offset;
            var uniformYScaleUp = 1.0 / height;

            curveToMove.Transform(Transform.Scale(plane, uniformXYScale, uniformYScaleUp, 1));

            return curveToMove;
        }

        /// <summary>
        /// Returns the frame location as Key and the aim point as Value, which the constructor
        /// stores into o_startPoint and a_mousePoint.
        /// </summary>
        private KeyValuePair<Point3d, Point3d> GetGumballPoints(Curve operationCurve)
		{
			Vector3d vX1;

			if (operationCurve.IsClosed == false)
			{
				// An open curve uses the perpendicular frame at the middle of its domain, and
				// _plane is written directly.
				operationCurve.PerpendicularFrameAt(operationCurve.Domain.Mid, out _plane);
				// Turning the frame half a turn about its Y axis reverses its X and Z axes, so the
				// aim point lies _offset units along the reversed Z axis.
				var B = _plane.Rotate(RhinoMath.ToRadians(180), _plane.YAxis);
				vX1 = _plane.ZAxis;
				var blm = vX1.Unitize();
				return new KeyValuePair<Point3d, Point3d> (_plane.Origin, _plane.Origin + vX1 * _offset);
			}

			// For a closed curve, the code searches for nearly straight stretches by comparing
			// tangents at 100 divisions.
			var xPoints = new List<double>(operationCurve.DivideByCount(100, true));

			var dividedIntervalsList = new List<Interval>();

			double startParameter = -1.0;
			double endParameter = -1.0;
			var localTangentAngle = 0;
			var maximumAngle = 360;
			// Each pass widens the tolerance by one degree: pass 5 accepts turns of 0 to 5 or 355
			// to 360 degrees. Once the tolerance reaches 180, every pair passes and the whole run
			// is added after the scan, so the loop stops by then.
			while (dividedIntervalsList.Count < 1)
			{
				localTangentAngle++;
				maximumAngle--;

				for (int i = 0; i < xPoints.Count - 1; i++)
				{
					// I use two points to get the tangent vectors
					double t0 = xPoints[i];
					double t1 = xPoints[i + 1];

					var v0 = operationCurve.TangentAt(t0);
					var v1 = operationCurve.TangentAt(t1);

					// The angle is measured in WorldXY from 0 to 360 degrees, so a slight turn the
					// other way shows up near 360.
					double angle = RhinoMath.ToDegrees(Vector3d.VectorAngle(v0, v1, Plane.WorldXY));

					if ((angle >= 0 && angle <= localTangentAngle) || (angle >= maximumAngle && angle <= 360))
					{
						// The first passing pair fixes the run start, and each later one moves the
						// run end to its own t0.
						if (startParameter == -1)
							startParameter = t0;
						else
							endParameter = t0;

						RhinoDoc.ActiveDoc.Views.Redraw();
					}
					else
					{
						// A bend closes the current run; it is kept only if it spans at least two
						// passing pairs.
						if (startParameter != -1 && endParameter != -1)
						{
							dividedIntervalsList.Add(new Interval(startParameter, endParameter));

							startParameter = -1;
							endParameter = -1;
						}
						else
						{
							startParameter = -1;
							endParameter = -1;
						}
					}


				}

				if (startParameter != -1 && endParameter != -1)
					dividedIntervalsList.Add(new Interval(startParameter, endParameter));
			}

			// Get side center
			Double distanceFromCurve = 0;
			Point3d o_point, a_point;
			o_point = Point3d.Unset;
			a_point = Point3d.Unset;

			// For each straight stretch, the code casts an 800-unit ray from its midpoint across
			// the shape, horizontally and perpendicular to the chord, to find the opposite side.
			foreach (Interval interval in dividedIntervalsList)
			{
				var XParameter = operationCurve.Domain.NormalizedParameterAt(interval.T0);
				var YParameter = operationCurve.Domain.NormalizedParameterAt(interval.T1);

				var xParameterMid = operationCurve.Domain.ParameterAt((XParameter + YParameter) / 2);
				var pointMid = operationCurve.PointAt(xParameterMid);

				var v0 = operationCurve.PointAt(interval.T0) - operationCurve.PointAt(interval.T1);
				// With the chord as X and world Z as Y, the plane normal is horizontal and
				// perpendicular to the stretch.
				var plane = new Plane(pointMid, v0, Plane.WorldXY.ZAxis);

				var curveFrame = new Line(pointMid, plane.ZAxis * 800).ToNurbsCurve();

				Rhino.Geometry.Intersect.CurveIntersections CI = Rhino.Geometry.Intersect.Intersection.CurveCurve(curveFrame, operationCurve, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

				// If nothing is hit, the ray is cast the other way.
				if (CI.Count < 1)
				{
					plane.ZAxis.Reverse();

					plane = new Plane(pointMid, v0, Plane.WorldXY.ZAxis);
					curveFrame = new Line(pointMid, -plane.ZAxis * 800).ToNurbsCurve();
					CI = Rhino.Geometry.Intersect.Intersection.CurveCurve(curveFrame, operationCurve, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
				}

				if (CI.Count >= 1)
				{
					var index = 0;
					var CIParameterList = new List<double>();
					var perpPoint = new List<Point3d>();

					foreach (Rhino.Geometry.Intersect.IntersectionEvent e in CI)
					{
						var pD = pointMid.DistanceTo(e.PointA);

						CIParameterList.Add(pD);
						perpPoint.Add(e.PointA);

						index++;
					}

					// A zero distance is the midpoint itself on the curve, so it is dropped before
					// the nearest opposite hit is chosen.
					if (CIParameterList.Min() == 0)
					{
						int i = CIParameterList.IndexOf(CIParameterList.Min());
						CIParameterList.RemoveAt(i);
						perpPoint.RemoveAt(i);
					}

					if (CIParameterList.Count > 0)
					{
						// distanceFromCurve stays 0, so any remaining hit qualifies and a later
						// stretch replaces an earlier one. The aim point is halfway between the
						// midpoint and the nearest opposite hit.
						if (CIParameterList.Min() > distanceFromCurve)
						{
							o_point = (perpPoint[CIParameterList.IndexOf(CIParameterList.Min())] + pointMid) / 2;

							a_point = pointMid;
						}
					}
				}
			}

            // If no stretch produced a hit, the curve start and the bounding box centre are used
            // instead.
            if (a_point == Point3d.Unset || o_point == Point3d.Unset)
            {
                var boundingbox = operationCurve.GetBoundingBox(true);
                var bboxCenter = boundingbox.Center;
                return new KeyValuePair<Point3d, Point3d>(operationCurve.PointAtStart, new Point3d(bboxCenter.X, bboxCenter.Y, a_startPoint.Z));
            }
            else
            {
                return new KeyValuePair<Point3d, Point3d>(a_point, new Point3d(o_point.X, o_point.Y, a_startPoint.Z));
            }
        }

        /// <summary>
        /// Rebuilds the drawn profile. It takes the perpendicular frame at the operation curve's
        /// closest point to o_startPoint, turns its X axis toward a_mousePoint, then maps the unit
        /// profile onto the frame and stretches it.
        /// </summary>
        private void reCalculate()
        {
            if (_CurveOperation != null)
            {
                double t;
                _CurveOperation.ClosestPoint(o_startPoint, out t);
                _CurveOperation.PerpendicularFrameAt(t, out _plane);

                var vX = new Point3d(a_mousePoint.X, a_mousePoint.Y, 0) - o_startPoint;
                var vXUnit = vX.Unitize();

                _plane.Origin = o_startPoint;
                _plane.XAxis = vX;
                // Z is recomputed from the new X and the frame's Y, so the normal follows the
                // turned X axis.
                _plane.ZAxis = Vector3d.CrossProduct(_plane.XAxis, _plane.YAxis);
            }

            // Vector3d.Reverse flips vY in place, so assigning it reverses the frame's Y axis and
            // the profile is drawn on the other side.
            if (Filp)
            {
                var vY = _plane.YAxis;
                var rY = vY.Reverse();

                _plane.YAxis = vY;
            }


            var basePlane = Plane.WorldXY;
            if (basePlane != Plane.Unset)
            {
                if (_plane != Plane.Unset)
                {
                    _drawingCurve = _CurveProfile.DuplicateCurve();

                    _drawingCurve.Transform(Transform.PlaneToPlane(basePlane, _plane));
                    // The scale is about the frame origin in frame coordinates: offset 3 and
                    // height 0.5 turn the unit profile into 3 by 0.5.
                    _drawingCurve.Transform(Transform.Scale(_plane, _offset, _height, 1));
                }
            }

            Point3d curveWithHigherY = _drawingCurve.PointAtEnd;
            // On a tie, the start point is used.
            if (curveWithHigherY.Y > _drawingCurve.PointAtStart.Y)
            {
                a_startPoint = _drawingCurve.PointAtEnd;
            }
            else
            {
                a_startPoint = _drawingCurve.PointAtStart;
            }

            if (_CurveOperation.IsClosed == false)
            {
                // For an open operation curve, Rotate turns the drawn curve in place, half a turn
                // about the frame's Y axis, around its bounding box centre.
                var r = _drawingCurve.Rotate(RhinoMath.ToRadians(180), _plane.YAxis, _drawingCurve.GetBoundingBox(true).Center);
            }

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

		#endregion

		#region Gumball Functions

		/// <summary>
		/// Switches both the mouse callback and the two display handlers on or off together.
		/// </summary>
		public bool EnableGumball
		{
			get { return _Gumball; }
			set
			{
				_Gumball = value;
				Enabled = value;

				if (_Gumball)
				{
					DisplayPipeline.CalculateBoundingBox += new EventHandler<CalculateBoundingBoxEventArgs>(ConduitCalculateBoundingBox);
					DisplayPipeline.DrawOverlay += new EventHandler<DrawEventArgs>(ConduitDraw);
				}
				else
				{
					DisplayPipeline.CalculateBoundingBox -= new EventHandler<CalculateBoundingBoxEventArgs>(ConduitCalculateBoundingBox);
					DisplayPipeline.DrawOverlay -= new EventHandler<DrawEventArgs>(ConduitDraw);
				}
			}
		}

		/// <summary>
		/// Moves the frame origin, but not its axes, together with the curve, handles and stored
		/// points by the given transform. It adopts the new operation curve without rebuilding the
		/// profile.
		/// </summary>
		public void ApplyTranformation(Transform trans, Curve newOperationCurve)
		{
			var _newOrigin = _plane.Origin;
			_newOrigin.Transform(trans);
			_plane.Origin = _newOrigin;

			if (_drawingCurve != null)
			{
				_drawingCurve.Transform(trans);
			}

			_aPoint.Transform(trans);
			_oPoint.Transform(trans);

			_CurveOperation = newOperationCurve;
			a_mousePoint.Transform(trans);
			a_startPoint.Transform(trans);
			o_startPoint.Transform(trans);

			_boundingBox.Transform(trans);
			_aLine.Transform(trans);
			_oLine.Transform(trans);

			RhinoDoc.ActiveDoc.Views.Redraw();
		}

		/// <summary>
		/// Called when the user moves the mouse.
		/// </summary>
		protected override void OnMouseMove(MouseCallbackEventArgs e)
		{
			// The frustum line is the ray under the cursor, so the hover test measures each
			// handle's distance to that ray in world units.
			Point p = e.ViewportPoint;
			Line line;

			e.View.ActiveViewport.GetFrustumLine(p.X, p.Y, out line);

			// Dot productを計算して、点から直線への垂線の足が計算できる
			Point3d a_cloPoint = line.ClosestPoint(_aPoint, false);
			Point3d o_cloPoint = line.ClosestPoint(_oPoint, false);

			var a_val = a_cloPoint.DistanceTo(_aPoint);
			// The hover radius is a fifth of the handle's size: with an offset of 10, the cursor
			// must pass within 2 units.
			if (a_val < _offset / 5)
			{
				if (!_onGumball && !_aMove)
				{
					_onGumball = true;
					e.View.Redraw();
				}
			}
			else
			{
				if (_onGumball && !_aMove)
				{
					_onGumball = false;
					e.View.Redraw();
				}
			}

			var o_val = o_cloPoint.DistanceTo(_oPoint);
			if (o_val < _height / 5)
			{
				if (!_oMove && !_aMove)
				{
					_oMove = true;
					e.View.Redraw();
				}
			}
			else
			{
				if (_oMove && !_aMove)
				{
					_oMove = false;
					e.View.Redraw();
				}
			}
			e.View.Redraw();

			base.OnMouseMove(e);
		}

		protected override void OnMouseDown(MouseCallbackEventArgs e)
		{
			// Only the left button starts a drag.
			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			// If mouse point located in the circle, we prepare to move a point
			if (_onGumball)
			{
				// Cancelling keeps Rhino from treating this click as a normal selection.
				e.Cancel = true;

				// The pick is constrained to the frame's X axis, from the origin out to 50 times
				// the current offset.
				var aFromTo = new Line(_plane.Origin, _plane.XAxis * _offset * 50);
				var cc = new LineCurve(aFromTo);

				beGetPoint = new Rhino.Input.Custom.GetPoint();
				beGetPoint.Constrain(cc, false);
				// GetPoint.Get blocks until the user picks a point or presses Enter, because
				// AcceptNothing is set.
				beGetPoint.AcceptPoint(true);
				beGetPoint.AcceptNothing(true);

				_aMove = true;

				Rhino.Input.GetResult res = beGetPoint.Get();
			}

			if (_oMove)
			{
				e.Cancel = true;
				var oFromTo = new Line(_plane.Origin, _plane.YAxis * _height * 50);
				var aFromTo = new Line(_plane.Origin, _plane.YAxis * _height * 50 * -1);
				// The height line runs from -50 to +50 times the height along Y, so the handle can
				// be dragged below the origin to flip the profile.
				oFromTo.From = aFromTo.To;
				var cc = new LineCurve(oFromTo);

				beGetPoint = new Rhino.Input.Custom.GetPoint();
				var success = beGetPoint.Constrain(cc, false);
				beGetPoint.AcceptPoint(true);
				beGetPoint.AcceptNothing(true);

				_aMove = true;

				Rhino.Input.GetResult res = beGetPoint.Get();
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseCallbackEventArgs e)
		{
			if (beGetPoint != null)
			{
				// Only releases that end a handle drag are handled; other clicks return early.
				if (!_onGumball && !_oMove)
				{
					return;
				}

				var getPoint = beGetPoint.Point();
				// If nothing was picked, the handles keep their positions and the sizes are
				// recomputed from them.
				if (getPoint != Point3d.Unset)
				{
					if (_onGumball)
					{
						_aPoint = beGetPoint.Point();
					}

					if (_oMove)
					{
						_oPoint = beGetPoint.Point();
					}
				}

				_offset = _plane.Origin.DistanceTo(_aPoint);

				// The flip is decided by world Z, not by the frame's Y axis: a height handle below
				// the origin's Z sets _filp.
				if (_oPoint.Z < _plane.Origin.Z)
				{
					if (!_filp)
						_filp = true;
				}
				else
				{
					if (_filp)
						_filp = false;
				}

				_height = _plane.Origin.DistanceTo(_oPoint);


				_onGumball = false;
				_oMove = false;
				_aMove = false;

				RhinoApp.SendKeystrokes(string.Empty, false);

				reCalculate();

				//FIRE EVENT
				if (onChange != null)
				{
					// Listeners receive null event arguments and read the new Offset, Height and
					// Filp from this object.
					onChange(this, null);
				}
			}

			base.OnMouseUp(e);
		}

        /// <summary>
        /// Enlarges the viewport's bounding box so the profile and handles are not clipped. It does
        /// so only when a drawn curve exists.
        /// </summary>
        public void ConduitCalculateBoundingBox(Object sender, CalculateBoundingBoxEventArgs e)
        {
            BoundingBox bboxc = new BoundingBox(_boundingBox.Min, _boundingBox.Max);
            bboxc.Union(_aPoint);
            bboxc.Union(_oPoint);

            var pX = _plane.XAxis;
            bboxc.Union(new Point3d(pX.X + 2, _plane.XAxis.Y + 2, _plane.XAxis.Z + 2));
            var pY = _plane.XAxis;
            bboxc.Union(new Point3d(pY.Y + 2, _plane.YAxis.Y + 2, _plane.YAxis.Z + 2));
            {
                if (_drawingCurve != null)
                {
                    e.IncludeBoundingBox(bboxc);
                }
            }
        }

		/// <summary>
		/// Dotted lines join the origin to each handle. Each handle gets an arrow of its axis
		/// vector's length, drawn in a bright colour while hovered and a dark one otherwise.
		/// </summary>
		public void ConduitDraw(Object sender, DrawEventArgs e)
		{
			e.Display.DrawDottedLine(new Line(_plane.Origin, _aPoint), Color.Azure);
			e.Display.DrawDottedLine(new Line(_plane.Origin, _oPoint), Color.Azure);

			if (_oMove)
				e.Display.DrawArrow(new Line(_oPoint, _plane.YAxis), Color.Green);

			if (_onGumball)
				e.Display.DrawArrow(new Line(_aPoint, _plane.XAxis), Color.Red);

			if (!_oMove)
				e.Display.DrawArrow(new Line(_oPoint, _plane.YAxis), Color.DarkGreen);

			if (!_onGumball)
				e.Display.DrawArrow(new Line(_aPoint, _plane.XAxis), Color.DarkRed);


			// Profile Curve
			if (_drawingCurve != null)
			{
				e.Display.DrawCurve(_drawingCurve, ColorA);
			}
		}

		#endregion
	}
}
