using System.Drawing;

namespace EvroTra.Properties
{
    /// <summary>
    /// Images of the licence setup dialog (held by Annotations.UiResources).
    /// </summary>
    internal static partial class Resources
    {
        internal static Bitmap ICO_OK
        {
            get { return Annotations.UiResources.ICO_OK; }
        }

        internal static Bitmap ICO_KO
        {
            get { return Annotations.UiResources.ICO_KO; }
        }
    }
}
