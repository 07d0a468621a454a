/*
 * Works out evenly spaced points along a curve for a row of beads, using a spacing of the ball
 * radius times the ball height.
 */
using System.Collections.Generic;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;

namespace EvroTra.Geometry
{
    public class Milgrain
    {
        /// <summary>
        /// Defaults of radius 0.5 and height 1 give a spacing of 0.5.
        /// </summary>
        double _ballRadius;
        double _ballHeight = 1;
        List<Brep> _breps;
        Curve _curve;

        public Milgrain(Curve curve)
        {

            _curve = curve;
            _ballHeight = 1;
            _ballRadius = 0.5;
            _breps = new List<Brep>();
        }

        private bool Compute()
        {
            _breps = new List<Brep>();
            double length = _curve.GetLength();

            // The remainder that does not fill a whole step is dropped, so the count uses only
            // whole steps.
            double mod = length % (_ballRadius * _ballHeight);
            double rightLength = (length - mod) / (_ballRadius * _ballHeight);
            // For a length of 10.3 and a step of 0.5, the remainder is 0.3 and there are 20 steps,
            // giving 21 points.
            int numOfPt = (int)rightLength + 1;

            double[] parameters = _curve.DivideByLength(_ballRadius * _ballHeight, true);

            return true;
        }

    }

}
