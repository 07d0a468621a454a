namespace EvroTra
{
    /// <summary>
    /// Keys of the user dictionaries of the gems.
    /// </summary>
    public static class TAG
    {
        public const string _SimplifiedVisualization = "SimplifiedVisualization";
        public const string _InfoGem = "InfoGem";
    }
}
