/*
 * Number-keyed string pool: each key is handed back as its text ("#" + key).
 */
namespace EvroTra.Utils
{
    internal static class LanguageUI
    {
        internal static string GetWord(int key)
        {
            return "#" + key;
        }
    }
}
