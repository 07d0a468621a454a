/*
 * Two handle tooltip images passed through from Annotations.UiResources. This half of the partial
 * Resources class joins the half that holds ICO_OK and ICO_KO.
 */
using System.Drawing;

namespace EvroTra.Properties
{
    /// <summary>
    /// Images of the handles (held by Annotations.UiResources).
    /// </summary>
    internal static partial class Resources
    {
        internal static Bitmap TOOLTIP_GUMBALL1D_CENTER
        {
            get { return Annotations.UiResources.TOOLTIP_GUMBALL1D_CENTER; }
        }

        internal static Bitmap TOOLTIP_GUMBALL1D_CENTER_OVER
        {
            get { return Annotations.UiResources.TOOLTIP_GUMBALL1D_CENTER_OVER; }
        }
    }
}
