/*
 * Base class of the packers of floating point sized rectangles: an area of fixed size into which
 * rectangles are packed one at a time.
 */
using System.Drawing;

namespace EvroTra.Manufacturing.NestPrecise
{
    /// <summary>
    /// Base class for packing floating point sized rectangles.
    /// </summary>
    public abstract class RectanglePackerPrecise
    {
        private float _packingAreaWidth;
        private float _packingAreaHeight;

        protected RectanglePackerPrecise(float packingAreaWidth, float packingAreaHeight)
        {
            _packingAreaWidth = packingAreaWidth;
            _packingAreaHeight = packingAreaHeight;
        }

        /// <summary>
        /// Tries to allocate space for a rectangle in the packing area.
        /// </summary>
        public abstract bool TryPack(float rectangleWidth, float rectangleHeight, out PointF placement);

        /// <summary>
        /// Width of the packing area.
        /// </summary>
        protected float PackingAreaWidth
        {
            get { return _packingAreaWidth; }
        }

        /// <summary>
        /// Height of the packing area.
        /// </summary>
        protected float PackingAreaHeight
        {
            get { return _packingAreaHeight; }
        }
    }
}
