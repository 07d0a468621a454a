using System;

namespace EvroTra.Geometry
{
    /// <summary>
    /// The sizes of a cutter of a row (see CuttersInLine) for the user interface.
    /// </summary>
    public class SizeArgs : EventArgs
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Length { get; set; }
        public double Rotation { get; set; }
    }
}
