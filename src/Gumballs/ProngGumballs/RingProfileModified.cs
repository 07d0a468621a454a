/*
 * Event data for a ring profile edit: X and Y variations plus an Orient value, stored unchanged.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class RingProfileModified : EventArgs
    {
        public double X;//variation
        public double Y;//variation
        public double Orient;

        public RingProfileModified(double x, double y, double o)
        {
            X = x;
            Y = y;
            Orient = o;
        }
        
    }
}
