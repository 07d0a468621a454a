/*
 * Number-keyed string pool: each key is handed back as its text ("#" + key).
 */
namespace Annotations
{
    internal static class StringTable
    {
        internal static string GetString(int key)
        {
            return "#" + key;
        }
    }
}
