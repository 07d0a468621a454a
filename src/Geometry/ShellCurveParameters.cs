using System;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Sizes of a shell made from a closed curve: its height, the thickness of its roof and of its wall, and which
    /// side of the curve's plane it stands on.
    /// </summary>
    [Serializable]
    public class ShellCurveParameters
    {
        public double Height = 2;
        public double ThicknessRoof = 0.5;
        public double ThicknessWall = 0.5;
        public bool Flip;

        public ShellCurveParameters Duplicate()
        {
            return (ShellCurveParameters)MemberwiseClone();
        }
    }
}
