namespace EvsaVan.Properties
{
    /// <summary>
    /// Strings of the emboss resources.
    /// </summary>
    internal static partial class Resources
    {
        internal static string TempHeightImageFileName
        {
            get { return "TempHeightImage.png"; }
        }
    }
}
