/*
 * Five section sizes of a bezel, with defaults set in the constructor, such as Height 2.0 and both
 * widths 0.6. Duplicate makes a member-wise copy. Every property is a double, so the copy shares
 * no state with the original.
 */
using System;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Sizes of a bezel's section: the distances between its handles (see Bezel).
    /// </summary>
    [Serializable]
    public class BezelParameters
    {
        public BezelParameters()
        {
            TopMiddleHeight = 0.5;
            WidthTop = 0.6;
            Height = 2.0;
            WidthBottom = 0.6;
            BottomMiddleHeight = 0.0;
        }

        public double TopMiddleHeight { get; set; }
        public double WidthTop { get; set; }
        public double Height { get; set; }
        public double WidthBottom { get; set; }
        public double BottomMiddleHeight { get; set; }

        public BezelParameters Duplicate()
        {
            return (BezelParameters)MemberwiseClone();
        }
    }
}
