/*
 * Holds a diameter together with the plane it belongs to.
 */
using Rhino.Geometry;

namespace EvroTra.Geometry.Pave
{
    public class PaveData
    {
        public double Diameter;
        public Plane Plane;
    }
}
