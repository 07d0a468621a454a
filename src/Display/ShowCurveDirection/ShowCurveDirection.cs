/*
 * Draws markers along a curve in the viewport foreground, each one aimed along the reversed unit
 * tangent at a division parameter.
 */
using System;
using System.Linq;
using Rhino.Display;
using Rhino;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Commands;
using System.Drawing;
using Rhino.UI;

namespace EvroTra.Display.ShowCurveDirection
{
    public class ShowCurveDirection:DisplayConduit 
    {
        private readonly Rhino.Geometry.Curve curve_;
        public ShowCurveDirection(Curve curve)
        {
            curve_ = curve;
        }

        protected override void DrawForeground(DrawEventArgs e)
        {
            if (curve_ == null)
                return;
            // With the ends left out, only the interior division points get markers; a null curve
            // draws nothing.
            var tparams = curve_.DivideByCount(5, false);
            foreach (var t in tparams)
            {
                var tangent = curve_.TangentAt(t);
                tangent.Unitize();
                // The tangent is flipped before drawing, so each marker points against the curve's
                // parameter direction.
                tangent.Reverse();
                e.Display.DrawMarker(curve_.PointAt(t), tangent, Color.Beige ,1,30);
                
            }
        }
    }
}
