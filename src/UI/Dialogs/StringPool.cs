/*
 * Number-keyed string pool of the licence dialogs: each key is handed back as its text ("#" + key).
 */
namespace EvroTra.UI.Dialogs
{
    internal static class StringPool
    {
        internal static string Get(int key)
        {
            return "#" + key;
        }
    }
}
