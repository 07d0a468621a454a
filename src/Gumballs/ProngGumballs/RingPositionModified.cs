/*
 * Event data carrying one ring position Variation value, set by the constructor.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class RingPositionModified : EventArgs
    {
        public double Variation;

        public RingPositionModified(double diff)
        {
            Variation = diff;
        }
    }
}
