/*
 * Event data carrying a prong's NewOrient value, stored unchanged from the constructor.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class ProngOrientModified : EventArgs
    {
        public double NewOrient;

        public ProngOrientModified(double t)
        {
            NewOrient = t;
        }
    }
}
