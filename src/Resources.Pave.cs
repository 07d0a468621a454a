/*
 * Each bitmap getter below reads Annotations.UiResources on every call and keeps no copy of its
 * own; the buttons come in pairs, a plain image and an _OVER one.
 */
namespace EvroTra
{
    /// <summary>
    /// The pick-button bitmaps and the gem diameter message of the pave rows.
    /// </summary>
    internal static partial class Resources
    {
        /// <summary>
        /// Getters come in plain and _OVER pairs, one pair for each pick button.
        /// </summary>
        internal static System.Drawing.Bitmap TOOLTIP_MES { get { return Annotations.UiResources.TOOLTIP_MES; } }
        internal static System.Drawing.Bitmap TOOLTIP_MES_OVER { get { return Annotations.UiResources.TOOLTIP_MES_OVER; } }
        internal static System.Drawing.Bitmap TOOLTIP_MENYS { get { return Annotations.UiResources.TOOLTIP_MENYS; } }
        internal static System.Drawing.Bitmap TOOLTIP_MENYS_OVER { get { return Annotations.UiResources.TOOLTIP_MENYS_OVER; } }
        internal static System.Drawing.Bitmap TOOLTIP_CANCEL { get { return Annotations.UiResources.TOOLTIP_CANCEL; } }
        internal static System.Drawing.Bitmap TOOLTIP_CANCEL_OVER { get { return Annotations.UiResources.TOOLTIP_CANCEL_OVER; } }
        /// <summary>
        /// Format with one slot for the diameter in millimetres; string.Format with 2 gives "The
        /// gems of 2 mm do not fit the row".
        /// </summary>
        internal const string COL_GEM_DIAMETER_ERROR = "The gems of {0} mm do not fit the row";
    }
}
