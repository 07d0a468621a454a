namespace EvroTra
{
    /// <summary>
    /// Strings of the user interface.
    /// </summary>
    public static class Strings
    {
        public const string Grams = "g";
        public const string Dwt = "dwt";
        public const string _0_1 = "{0} {1}";
        public const string Wbz = ".wbz";
        public const string Default = "Default";
    }
}
