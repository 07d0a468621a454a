/*
 * Stores the settings of a pearl: a placement plane, its diameter, an optional wire with diameter
 * and length, and an optional calotte with thickness and angle. Each shorter constructor calls a
 * longer one, and the longer ones fill the missing settings with fixed values.
 */
using Rhino.Geometry;

namespace EvroTra.Geometry
{
    public class PearlParameters
    {
        private Plane m_plane;

        private double m_pearlDiameter;


        private bool m_enableWire;

        private double m_wireDiameter;

        private double m_wireLength;


        private bool m_enableCalotte;

        private double m_CalotteThickness;

        private double m_calotteAngle;

        /// <summary>
        /// Places the pearl on the world XY plane. For example, diameter 8 gives calotte off with
        /// thickness 0.6 and angle 15, and wire off with diameter 1 and length 2.
        /// </summary>
        public PearlParameters(double pearlDiameter)
            : this(Plane.WorldXY, pearlDiameter)
        {
        }

        public PearlParameters(Plane plane, double pearlDiameter)
            : this
            (
                plane, pearlDiameter, false, 0.6, 15
            )
        {
        }

        /// <summary>
        /// The wire is switched off here, and its diameter 1 and length 2 are stored only to fill
        /// the full constructor.
        /// </summary>
        public PearlParameters(Plane plane, double pearlDiameter, bool enableCalotte, double calotteThickness, double calotteAngle)
            : this
            (
                plane, pearlDiameter, false, 1, 2, enableCalotte, calotteThickness, calotteAngle
            )
        {
        }

        public PearlParameters(Plane plane, double pearlDiameter, bool enableWire, double wireDiameter, double wireLength, bool enableCalotte, double calotteThickness, double calotteAngle)
        {
            m_plane = plane;
            m_pearlDiameter = pearlDiameter;

            m_enableWire = enableWire;

            m_wireDiameter = wireDiameter;
            m_wireLength = wireLength;

            m_enableCalotte = enableCalotte;

            m_CalotteThickness = calotteThickness;

            m_calotteAngle = calotteAngle;
        }

    }
}
