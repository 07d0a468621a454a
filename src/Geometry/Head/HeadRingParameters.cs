/*
 * Holds the settings of one ring of a head. The parameterless constructor takes the library's
 * default base curve as Shape when the library exists. The full constructor chains to it, stores
 * the inputs, and measures RailDiameter as the X extent of the gem curve in the gem plane; a
 * girdle spanning -2.5 to 2.5 gives 5.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Geometry.Head
{
    /// <summary>
    /// Parameters of one ring of a head: its rail (the gem girdle scaled to RailDiameter, Position under the girdle)
    /// and its profile (Shape scaled to X/YProfileSizeFactor, turned by ProfileOrientation).
    /// </summary>
    [Serializable]
    public class HeadRingParameters
    {
        public HeadRingParameters()
        {
            if (Kernel.LibraryBaseCurves != null)
                Shape = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
        }

        public HeadRingParameters(double xFactor, double yFactor, double position, Curve gemCurve, Plane gemPlane, double orient)
            : this()
        {
            XProfileSizeFactor = xFactor;
            YProfileSizeFactor = yFactor;
            Position = position;
            GemCurve = gemCurve;
            GemPlane = gemPlane;
            ProfileOrientation = orient;
            BoundingBox box = gemCurve.GetBoundingBox(gemPlane);
            RailDiameter = box.Max.X - box.Min.X;
        }

        public Plane GemPlane { get; set; }

        public Curve GemCurve { get; set; }

        public double Position { get; set; }

        public double RailDiameter { get; set; }

        public double XProfileSizeFactor { get; set; }

        public double YProfileSizeFactor { get; set; }

        public double ProfileOrientation { get; set; }

        public BaseCurves Shape { get; set; }

        public HeadRingParameters Duplicate()
        {
            // Only GemCurve is copied deeply. Shape and the value members come from
            // MemberwiseClone, so Shape refers to the same BaseCurves object as the original.
            HeadRingParameters copy = (HeadRingParameters)MemberwiseClone();
            if (GemCurve != null)
                copy.GemCurve = GemCurve.DuplicateCurve();
            return copy;
        }
    }
}
