using System;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Size, position and count of a bezel's cut-outs (see BezelCutter); angles in degrees.
    /// </summary>
    [Serializable]
    public class BezelCutterParameters
    {
        public BezelCutterParameters()
        {
            Width = 1.0;
            Heigth = 1.0;
            MoveUp = 0.0;
            MoveArround = 0.0;
            Rotation = 0.0;
            Num = 4;
            Enable = false;
        }

        public double Width { get; set; }
        public double Heigth { get; set; }
        public double MoveUp { get; set; }
        public double MoveArround { get; set; }
        public double Rotation { get; set; }
        public int Num { get; set; }
        public bool Enable { get; set; }
    }
}
