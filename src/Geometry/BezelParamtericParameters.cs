using System;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
    /// <summary>
    /// The planes of a bezel's handles, saved relative to a gem of unit size, and the gem plane they were saved on.
    /// A bumping plane that is Unset has no handle.
    /// </summary>
    [Serializable]
    public class BezelParamtericParameters
    {
        public Plane Plane1 = Plane.Unset;
        public Plane Plane2 = Plane.Unset;
        public Plane Plane3 = Plane.Unset;
        public Plane Plane4 = Plane.Unset;
        public Plane Plane5 = Plane.Unset;
        public Plane Plane6 = Plane.Unset;
        public Plane PlaneBumpingTop = Plane.Unset;
        public Plane PlaneBumpingSide = Plane.Unset;
        public Plane PlaneBumpingBottom = Plane.Unset;
        public Plane GemPlane = Plane.Unset;

        public BezelParamtericParameters()
        {
        }
    }
}
