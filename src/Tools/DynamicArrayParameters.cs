/*
 * Holds the settings for arranging copies of an object: how many copies there are, the spacing
 * between them, horizontal and vertical alignment, flipping, an offset along the normal, matching
 * to the start, a scaling mode with gradient options, per-axis increments, a start angle and a Z
 * move. Each setting is a private field behind a plain get/set property, except ScalingMode, which
 * is a public field. No setter checks its value, so zero, negative or mismatched combinations are
 * stored unchanged. Unset values fall back to zero, false, or the first enum member: Left, Top and
 * None.
 */
namespace EvroTra.Tools
{
    public class DynamicArrayParameters
    {
        public enum Align
        {
            Left,
            Center,
            Right,
            Justify
        }

        public enum VAlign
        {
            Top,
            Mid,
            Bottom
        }

        public enum ScalingModeType
        {
            None,
            GradientIncrease,
            GradientIncreaseDecrease
        }

        private int copies;
        private double distanceBetweenObjects;
        private Align alignment;
        private VAlign vAligment;
        private bool flip = false;
        private double distanceMoveByNormal;
        private bool matchToStart;
        /// <summary>
        /// ScalingMode has no property wrapper, so callers read and write the field directly, and
        /// it starts as None.
        /// </summary>
        public ScalingModeType ScalingMode;
        private bool gradientIncDesc;
        private int gradientElments;
        private double incrementX;
        private double incrementY;
        private double incrementZ;
        private double startAngle;
        private double moveZ;

        #region Properties

        /// <summary>
        /// Any int is accepted here, including zero or a negative count.
        /// </summary>
        public int Copies
        {
            get { return copies; }
            set { copies = value; }
        }

        public double DistanceBetweenObjects
        {
            get { return distanceBetweenObjects; }
            set { distanceBetweenObjects = value; }
        }

        public Align Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public VAlign VAligment
        {
            get { return vAligment; }
            set { vAligment = value; }
        }

        public bool Flip
        {
            get { return flip; }
            set { flip = value; }
        }

        public double DistanceMoveByNormal
        {
            get { return distanceMoveByNormal; }
            set { distanceMoveByNormal = value; }
        }

        public bool MatchToStart
        {
            get { return matchToStart; }
            set { matchToStart = value; }
        }

        public bool GradientIncDesc
        {
            get { return gradientIncDesc; }
            set { gradientIncDesc = value; }
        }

        /// <summary>
        /// The gradient element count is stored independently of ScalingMode and Copies, so nothing
        /// ties it to either one.
        /// </summary>
        public int GradientElments
        {
            get { return gradientElments; }
            set { gradientElments = value; }
        }

        public double IncrementX
        {
            get { return incrementX; }
            set { incrementX = value; }
        }

        public double IncrementY
        {
            get { return incrementY; }
            set { incrementY = value; }
        }

        public double IncrementZ
        {
            get { return incrementZ; }
            set { incrementZ = value; }
        }

        public double StartAngle
        {
            get { return startAngle; }
            set { startAngle = value; }
        }

        public double MoveZ
        {
            get { return moveZ; }
            set { moveZ = value; }
        }

        #endregion
    }
}
