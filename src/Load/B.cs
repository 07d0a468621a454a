/*
 * Number-keyed string pool: each key is handed back as its text ("#" + key).
 */
namespace EvroTra.Load
{
    internal static class B
    {
        internal static string Get_String(int key)
        {
            return "#" + key;
        }
    }
}
