namespace EvroTra.Objects.DynamicProfile
{
    /// <summary>
    /// Sizes of a profile placed on a rail: height, width, shift up its plane (PositionV), thickness of its wall
    /// (0 for a solid profile) and its turns about its own axes (degrees).
    /// </summary>
    public class ProfileParameters
    {
        public double Height;
        public double Witdh;
        public double PositionV;
        public double Thickness;
        public double VRotation;
        public double HRotation;

        public ProfileParameters()
        {
            Height = 1;
            Witdh = 1;
        }

        public ProfileParameters Duplicate()
        {
            return (ProfileParameters)MemberwiseClone();
        }
    }
}
