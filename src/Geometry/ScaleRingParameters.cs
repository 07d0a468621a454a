#region using

using System.Linq;
using Rhino.Geometry;
using EvroTra.Geometry;

#endregion

namespace EvroTra.Geometry
{
    public class ScaleRingParameters
    {
        #region Private variables
        RingRegion _region;
        string _size;
        double _angle;
        double _angleTransition;
        Plane _plane;
        #endregion
        
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ScaleRingParameters()
        {
            Plane = new Plane(Plane.WorldXY.Origin, Plane.WorldXY.XAxis, Plane.WorldXY.ZAxis);
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Region where the ring is predefined for.
        /// </summary>
        public RingRegion Region
        {
            get { return _region; }
            set { _region = value; }
        }

        /// <summary>
        /// Size of the ring.
        /// </summary>
        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Longitude of the rim of the ring, in degrees.
        /// </summary>
        public double Angle
        {
            get
            {
                return _angle;
            }
            set
            {
                _angle = value;
            }
        }

        /// <summary>
        /// Angle at which the longitude changes from one to other.
        /// </summary>
        public double AngleTransition
        {
            get { return _angleTransition;}
            set { _angleTransition = value; }
        }

        /// <summary>
        /// Plane in which the ring is oriented.
        /// </summary>
        public Plane Plane
        {
            get { return _plane; }
            set { _plane = value; }
        }

        public double Radius
        {
            get { return Region.TryToGetDiameter(Size)/2; }
        }

        #endregion

        #region Internal properties

        internal double Internal_Angle
        {
            get { return this.Angle; }
        }

        internal double Internal_AnguloComplementario
        {
            get { return 360-this.Angle ; }
        }

        internal double Internal_AngleTransition
        {
            get { return this.AngleTransition; }
        }

        internal double Internal_AnguloTransicioComplementario
        {
            get { return 360-this.AngleTransition ; }
        }

        #endregion
    }
}
