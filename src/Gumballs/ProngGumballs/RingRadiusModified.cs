/*
 * Event data carrying one ring radius Variation value, set by the constructor.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class RingRadiusModified : EventArgs
    {
        public double Variation;

        public RingRadiusModified(double diff)
        {
            Variation = diff;
        }
    }
}
