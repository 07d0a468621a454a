/*
 * Fixed English captions and prompts of the offline activation dialog, held as compile-time
 * constants, so no lookup by key or language happens here, unlike the number-keyed pools beside
 * it.
 */
namespace EvroTra.UI.Dialogs
{
    /// <summary>
    /// Strings of the offline activation dialog.
    /// </summary>
    public static class UiStrings
    {
        public const string Please_type_your_Computer_Key = "Please type your Computer Key";
        public const string Offline_Activation = "Offline Activation";
        public const string Machine_ID = "Machine ID";
        public const string Computer_Key = "Computer Key";
        public const string Where_I_can_find_my_Computer_Key = "Where I can find my Computer Key?";
    }
}
