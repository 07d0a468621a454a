/*
 * Event data for a prong radius edit: the Diff value and a flag copied from curvesOnly.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class ProngRadiusModified : EventArgs
    {
        public double Diff;
        public bool Onlycurves;

        public ProngRadiusModified(double diff, bool curvesOnly)
        {
            Diff = diff;
            Onlycurves = curvesOnly;
        }
    }
}
