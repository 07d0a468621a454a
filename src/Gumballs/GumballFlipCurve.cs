/*
 * Draws an arrow at a curve's start pointing along its direction, and reverses the curve when the
 * user clicks the arrow. The overlay handler, subscribed in the constructor, recomputes the pick
 * tolerance and the arrow segment on every draw. Mouse moves test the cursor's frustum line
 * against that stored segment to set the hover flag. A mouse down while hovering reverses the
 * curve and raises CurveFliped, and Dispose unsubscribes the overlay handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI;
using System.Drawing;


namespace EvroTra.Gumballs
{
	public class GumballFlipCurve : MouseCallback
	{
		private Curve _crv1;
        
		private Color _Color;

		private Color _highlight;

		/// <summary>
		/// Hit tolerance in world units: 65% of 20 pixels, that is 13 pixels, measured at the curve
		/// start.
		/// </summary>
		private double PICKLENGTH;

		/// <summary>
		/// Arrow segment from the last draw, reused by OnMouseMove for hit testing.
		/// </summary>
		private Line line;

		private bool trobatArrowOver;

		private EventHandler mOnCuveFliped;

		public bool EnabledGumball
		{
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled = value;
			}
		}

		public event EventHandler CurveFliped
		{
			add
			{
				EventHandler current = this.mOnCuveFliped;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mOnCuveFliped, updated, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler current = this.mOnCuveFliped;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mOnCuveFliped, updated, expected);
				}
				while (current != expected);
			}
		}

		public void OnCurveFliped(EventArgs e)
		{
			// Copying to a local keeps the null check and the call on the same delegate if another
			// thread unsubscribes in between.
			EventHandler handler = this.mOnCuveFliped;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		public GumballFlipCurve(ref Curve curve)
		{
			// Stores the caller's curve object itself, so Reverse in OnMouseDown flips the
			// caller's curve too.
			this._crv1 = curve;
			this._Color = Color.DarkRed;
			this._highlight = Color.Red;
            
			DisplayPipeline.DrawOverlay += new EventHandler<DrawEventArgs>(ConduitEventHandlerDrawOverlay);
		}
		private void ConduitEventHandlerDrawOverlay(object sender, DrawEventArgs e)
		{
			double twentyPixels = 1.0;
			double pixel_size;
			if (e.Viewport.GetWorldToScreenScale(this._crv1.PointAtStart, out pixel_size))
			{
				if (pixel_size > Rhino.RhinoMath.SqrtEpsilon)
				{
					// twentyPixels is the world length of 20 pixels: at 4 pixels per unit it is 5, giving
					// an arrow 20 units along the curve and a PICKLENGTH of 3.25.
					twentyPixels = 20.0 / pixel_size;
					PICKLENGTH = twentyPixels * 0.65;
				}
			}

			// The tolerance is updated even while disabled; only the arrow drawing is skipped.
			if (EnabledGumball == false) return;
			double distanceP = 4;
			Point3d puntP1 = this._crv1.PointAtStart;
			// The tip lies 4 times twentyPixels along the curve's arc length, about 80 pixels, or at the
			// end of a shorter curve, and the drawn line is the straight chord to it.
			Point3d puntP2 = this._crv1.PointAtLength(Math.Min(twentyPixels * distanceP, this._crv1.GetLength()));
			line = new Line(puntP1, puntP2);
			Color colorB1 = trobatArrowOver ? _highlight : _Color;
			e.Display.DrawLine(line, colorB1, 3);
			e.Display.DrawArrowHead(puntP2, puntP2 - puntP1, colorB1,25,0);
		}
		protected override void OnMouseDown(MouseCallbackEventArgs e)
		{
			if (this.trobatArrowOver)
			{
				if (EnabledGumball)
				{
						// Reversing swaps the curve's start and end, so the next draw places the
						// arrow at the other end; the click is not cancelled and reaches Rhino as
						// well.
						bool test = this._crv1.Reverse();
						OnCurveFliped(null);

					
				}

			}
			base.OnMouseDown(e);
		}
		protected override void OnMouseMove(MouseCallbackEventArgs e)
		{
			Rhino.Display.RhinoViewport view = e.View.ActiveViewport;
			Line _LineToQuery;

				view.GetFrustumLine(e.ViewportPoint.X, e.ViewportPoint.Y, out _LineToQuery);
				double a;
				double b;
				// Finite-segment test: the cursor is hovering when the closest points of the arrow
				// and the frustum line are within PICKLENGTH.
				bool wtf = Rhino.Geometry.Intersect.Intersection.LineLine(line, _LineToQuery, out a, out b, PICKLENGTH, true);
				if (wtf == true)
				{
					trobatArrowOver = true;
				}
				else
				{
					trobatArrowOver = false;
				}


			base.OnMouseMove(e);
		}
		public void Dispose()
		{
			// Also stops the mouse callbacks; this call is what releases the overlay handler
			// subscribed in the constructor.
			this.EnabledGumball = false;
			this.Enabled = false;
			DisplayPipeline.DrawOverlay -= new EventHandler<DrawEventArgs>(ConduitEventHandlerDrawOverlay);

		}
	}
}
