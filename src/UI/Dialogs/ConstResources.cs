using System.Drawing;

namespace EvroTra.UI.Dialogs
{
    /// <summary>
    /// Images of the licence activation (held by Annotations.UiResources).
    /// </summary>
    internal static class ConstResources
    {
        internal static Bitmap ICO_OK
        {
            get { return Annotations.UiResources.ICO_OK; }
        }
    }
}
