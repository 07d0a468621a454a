namespace EvroTra.Objects
{
    /// <summary>
    /// The keys under which a signet ring saves its data in its brep's user dictionary (as RingByCurveObject does).
    /// </summary>
    public partial class SignetRingObject
    {
        public const string PARAMETERS_ID = "EvsaVanClass";
        public const string OBJECT_TYPE = "SignetRing";
        public const string PARAMETERS_KEY = "Parameters";
        public const string REGION_KEY = "Region";
        public const string SIZE_KEY = "Size";
    }
}
