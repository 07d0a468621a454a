/*
 * Lets the user size a rectangle on a plane by dragging its two corner points in the viewport.
 * Each mouse move projects the cursor onto the plane. Before a drag it highlights any corner
 * within the pick distance; once the left button goes down on a highlighted corner, mouse moves
 * move that corner, or both corners when Shift is held. The pick distance is recomputed on every
 * overlay draw, so the conduit that EnableGumball subscribes must have drawn before hovering can
 * highlight anything. OnDragging fires on each drag step and OnChange on mouse up, and a
 * double-click squares the rectangle around its center.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.UI;
using System.Drawing;


namespace EvroTra.Gumballs
{
	public class Gumball2Points : MouseCallback
	{
		private bool gumballShowRectangle;

		private Color mColorOver;

		private bool gumballEnabled;

		/// <summary>
		/// True from a left click on a highlighted corner until the next mouse up; while it is set,
		/// mouse moves drag corners instead of updating the highlights.
		/// </summary>
		private bool draggin;

		/// <summary>
		/// Set while the cursor is within PICKLENGTH of _point1; both highlights can be set at once
		/// when the corners are closer than that, and a drag then moves both corners to the cursor.
		/// </summary>
		private bool highlight1;

		private bool highlight2;

		private Point3d _point1;

		private Point3d _point2;

		private Plane _currentPlane;

		/// <summary>
		/// Pick radius in world units, equal to 20 screen pixels at _point1; it stays 0 until the
		/// first overlay draw, so no corner can be highlighted before then.
		/// </summary>
		private double PICKLENGTH;

		private EventHandler mOnChange;

		private EventHandler mOnDrag;

		private Color mColor;

		private string missatgeShiftToCenter = "SHIFT pulsada para desplazar el origen al centro de los puntos";

		public bool ShowRectangle
		{
			get
			{
				return this.gumballShowRectangle;
			}
			set
			{
				this.gumballShowRectangle = value;
			}
		}

		public event EventHandler OnChange
		{
			add
			{
				// Lock-free subscribe: if another thread replaced the delegate between the read
				// and CompareExchange, the loop retries with the newer value so no handler is
				// lost.
				EventHandler current = this.mOnChange;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mOnChange, updated, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler current = this.mOnChange;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mOnChange, updated, expected);
				}
				while (current != expected);
			}
		}

		public event EventHandler OnDragging
		{
			add
			{
				EventHandler current = this.mOnDrag;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mOnDrag, updated, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler current = this.mOnDrag;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mOnDrag, updated, expected);
				}
				while (current != expected);
			}
		}

		public Gumball2Points(Plane pla, BoundingBox bbox)
		{
			// Flattens the box onto the plane so both corners lie on it; an invalid box stays
			// invalid and falls through to the default square.
			bbox.Transform(Transform.PlanarProjection(pla));
			this.Color = Color.DarkRed;
			this.mColorOver = Color.Red;
			this._currentPlane = pla;
			if (!bbox.IsValid)
			{
				// Fallback 20 by 20 square around the plane origin, offset along world X and Y
				// rather than along the plane axes.
				this._point1 = new Point3d(pla.OriginX - 10.0, pla.OriginY - 10.0, pla.OriginZ);
				this._point2 = new Point3d(pla.OriginX + 10.0, pla.OriginY + 10.0, pla.OriginZ);
			}
			else
			{
				this._point1 = bbox.Min;
				this._point2 = bbox.Max;
			}
		}

		public bool SetBoundingBox(BoundingBox bbox)
		{
			this._point1 = bbox.Min;
			// The corners are put at world Z 0 rather than projected onto _currentPlane.
			this._point1.Z = 0.0;
			this._point2 = bbox.Max;
			this._point2.Z = 0.0;
			return true;
		}

		public void ApplyTranformation(Transform trans)
		{
			// Points and plane get the same transform so the corners stay on the plane.
			this._point1.Transform(trans);
			this._point2.Transform(trans);
			this._currentPlane.Transform(trans);
		}

		public Point3d P1
		{
			get
			{
				return this._point1;
			}
			set
			{
				this._point1 = value;
			}
		}

		public Point3d P2
		{
			get
			{
				return this._point2;
			}
			set
			{
				this._point2 = value;
			}
		}

		public double Distance
		{
			get
			{
				return this._point1.DistanceTo(this._point2);
			}
		}

		public Color Color
		{
			get
			{
				return mColor;
			}
			set
			{
				mColor = value;
			}
		}

		public Plane CurrentPlane
		{
			get
			{
				return this._currentPlane;
			}
			set
			{
				this._currentPlane = value;
			}
		}

		public Color ColorOver
		{
			get
			{
				return mColorOver;
			}
			set
			{
				mColorOver = value;
			}
		}

		public bool EnableGumball
		{
			get
			{
				return gumballEnabled;
			}
			set
			{
				gumballEnabled = value;
				// Enabled switches the mouse callbacks together with the drawing.
				this.Enabled = value;
				if (gumballEnabled == true)
				{
					DisplayPipeline.CalculateBoundingBox += new EventHandler<CalculateBoundingBoxEventArgs>(ConduitCalculateBoundingBox);
					DisplayPipeline.DrawOverlay += new EventHandler<DrawEventArgs>(ConduitDraw);
				}
				else
				{
					// Removal with a new delegate works because delegates with the same target and
					// method compare equal.
					DisplayPipeline.CalculateBoundingBox -= new EventHandler<CalculateBoundingBoxEventArgs>(ConduitCalculateBoundingBox);
					DisplayPipeline.DrawOverlay -= new EventHandler<DrawEventArgs>(ConduitDraw);
				}
			}
		}

		public string MissatgeShiftToCenter
		{
			get
			{
				return missatgeShiftToCenter;
			}
			set
			{
				missatgeShiftToCenter = value;
			}
		}

		protected override void OnMouseMove(MouseCallbackEventArgs e)
		{
			System.Drawing.Point pscreen = e.ViewportPoint;
			Line pickLine;
			// The pick point is where the cursor's view-frustum line cuts the plane, then
			// projected onto the plane to drop any rounding off it.
			bool a = e.View.ActiveViewport.GetFrustumLine(pscreen.X, pscreen.Y, out pickLine);
			double t;
			bool crosP = Intersection.LinePlane(pickLine, this._currentPlane, out t);
			Point3d pickPoint = pickLine.PointAt(t);
			pickPoint.Transform(Transform.PlanarProjection(this._currentPlane));
			// Hover mode: each highlight is toggled and the view redrawn only when the state
			// changes, not on every move.
			if (this.draggin == false)
			{
				double DP1T = pickPoint.DistanceTo(this._point1);
				double DP2T = pickPoint.DistanceTo(this._point2);
				if (DP1T < PICKLENGTH)
				{
					if (this.highlight1 == false)
					{
						this.highlight1 = true;
						e.View.Redraw();
					}
				}
				else if (this.highlight1 == true)
				{
					this.highlight1 = false;
					e.View.Redraw();
				}
				if (DP2T < PICKLENGTH)
				{
					if (this.highlight2 == false)
					{
						this.highlight2 = true;
						e.View.Redraw();
					}
				}
				else if (this.highlight2 == true)
				{
					this.highlight2 = false;
					e.View.Redraw();
				}
			}
			else if (crosP)
			{
				if (this.highlight1 == true)
				{
					// Only Shift alone counts, since the test is an exact match. The other corner
					// then moves by the same vector, so the rectangle keeps its size: with P2 at
					// (10,10), dragging P1 from (0,0) to (2,3) puts P2 at (12,13).
					bool test = Control.ModifierKeys == Keys.Shift;
					if (test)
					{
						Vector3d diff = pickPoint - this._point1;
						this._point2.Transform(Transform.Translation(diff));
					}
					this._point1 = pickPoint;
				}
				if (this.highlight2 == true)
				{
					bool test = Control.ModifierKeys == Keys.Shift;
					if (test)
					{
						Vector3d diff = pickPoint - this._point2;
						this._point1.Transform(Transform.Translation(diff));
					}
					this._point2 = pickPoint;
				}
				e.View.Redraw();
				// OnDragging receives null event args.
				if (mOnDrag != null)
				{
					this.mOnDrag(this, null);
				}
			}
			base.OnMouseMove(e);
		}

		public BoundingBox GetBoundingBox()
		{
			BoundingBox box = new BoundingBox(this._point1, this._point2);
			return box;
		}

		protected override void OnMouseDown(MouseCallbackEventArgs e)
		{
			// Only the left button can start a drag.
			bool test = e.Button != MouseButtons.Left;
			if (test)
			{
				return;
			}
			if (this.highlight1 == true || this.highlight2 == true)
			{
				// Cancelling keeps Rhino from also acting on this click, such as selecting
				// objects, while a corner is dragged.
				e.Cancel = true;
				this.draggin = true;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseDoubleClick(MouseCallbackEventArgs e)
		{
			// Turns the rectangle into a square around its current center, with a side equal to
			// the larger extent. With P1 (0,0), P2 (10,4) and a plane on world X and Y, the side
			// is 10 and the corners become P1 (0,-3) and P2 (10,7). The extents are measured in
			// world X and Y, while the new corners are offset along the plane axes; no event is
			// raised.
			double Dimensio1 = Math.Abs(this.P1.X - this.P2.X);
			double Dimensio2 = Math.Abs(this.P1.Y - this.P2.Y);

			//Es calcula la dimenssió més gran a Dimensio1
			if (Dimensio1 > Dimensio2)
			{
				Dimensio2 = Dimensio1;
			}
			else
			{
				Dimensio1 = Dimensio2;
			}


			BoundingBox currentBox = new BoundingBox(this.P1, this.P2);

			Point3d PuntANew1 = currentBox.Center;
			Point3d PuntANew2 = currentBox.Center;
			PuntANew1.Transform(Transform.Translation(_currentPlane.XAxis * (Dimensio1 / 2)));
			PuntANew1.Transform(Transform.Translation(_currentPlane.YAxis * (Dimensio1 / 2)));
			PuntANew2.Transform(Transform.Translation(_currentPlane.XAxis * -(Dimensio1 / 2)));
			PuntANew2.Transform(Transform.Translation(_currentPlane.YAxis * -(Dimensio1 / 2)));


			this.P1 = PuntANew2;
			this.P2 = PuntANew1;
		}

		protected override void OnMouseUp(MouseCallbackEventArgs e)
		{
			// Every mouse up raises OnChange with null args, whether or not a corner was dragged.
			draggin = false;
			if (mOnChange != null)
			{
				this.mOnChange(this, null);
			}
			base.OnMouseUp(e);
		}

		public void ConduitCalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
		{
			// Adds both corners to the scene box so that view clipping and zoom include the
			// handles.
			BoundingBox bb = e.BoundingBox;
			bb.Union(this._point1);
			bb.Union(this._point2);
			e.IncludeBoundingBox(bb);
		}

		public void ConduitDraw(object sender, DrawEventArgs e)
		{
			double pixel_size = 1.0;
			if (e.Viewport.GetWorldToScreenScale(this._point1, out pixel_size))
			{
				if (pixel_size > Rhino.RhinoMath.SqrtEpsilon)
				{
					// GetWorldToScreenScale gives pixels per world unit, so 20 divided by it is
					// the world length of 20 pixels; at 4 pixels per unit the pick radius is 5
					// units.
					pixel_size = 20.0 / pixel_size;
					PICKLENGTH = pixel_size;
				}
			}
			LineCurve line = new LineCurve(this._point1, this._point2);
			Color colorB1 = this.Color;
			Color colorB2 = this.Color;

			if (highlight1)
			{
				colorB1 = this.mColorOver;
			}
			if (highlight2)
			{
				colorB2 = this.mColorOver;
			}

			// The arrowheads point outward along the corner-to-corner line, and a hovered corner's
			// arrow takes the highlight color.
			e.Display.DrawArrowHead(line.PointAtStart, -line.TangentAtEnd, colorB1, 25, 25);
			e.Display.DrawArrowHead(line.PointAtEnd, line.TangentAtEnd, colorB2, 25, 25);

			if (highlight1 == true || highlight2 == true)
			{
				bool test = this.gumballShowRectangle;
				if (test == true)
				{
					e.Display.DrawBox(new BoundingBox(this._point1, this._point2), this.mColorOver);
				}
				e.Display.DrawLine(line.Line, this.mColorOver);
				// The Shift hint appears at the rectangle center only while hovering, not during a
				// drag.
				bool secondTest = !this.draggin;
				if (secondTest)
				{
					e.Display.Draw2dText(missatgeShiftToCenter, this.Color, new BoundingBox(this._point1, this._point2).Center, true);
				}
			}
			else
			{
				e.Display.DrawLine(line.Line, this.Color);
			}
			if (this.gumballShowRectangle && !highlight1 && !highlight2)
			{
				e.Display.DrawBox(new BoundingBox(this._point1, this._point2), System.Drawing.Color.Red);
			}
		}
	}
}
