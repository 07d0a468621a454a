namespace EvroTra
{
    /// <summary>
    /// Messages of the geometry tests.
    /// </summary>
    internal static partial class Resources
    {
        internal static class StringResources
        {
            internal const string TestGeometry_NonPlanar = "The geometry is not planar.";
        }
    }
}
