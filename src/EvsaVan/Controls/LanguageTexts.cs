/*
 * Maps a small fixed set of keys to texts, some of which carry a {0} placeholder for
 * string.Format.
 */
using System.Collections.Generic;

namespace EvsaVan.Controls
{
    /// <summary>
    /// Texts of the emboss log, by name.
    /// </summary>
    public static class LanguageTexts
    {
        private static readonly Dictionary<string, string> _common = new Dictionary<string, string>
            {
                { "GenerationLog", "Generation" },
                { "OperationIndexLog", "Operation index {0}" },
                { "Run", "Run {0}" },
                { "FinedItemsLog", "Found items {0}" }
            };

        public static string GetCommonText(string key)
        {
            string text;
            // An unknown key comes back as itself, so a missing text shows its key instead of
            // throwing.
            return _common.TryGetValue(key, out text) ? text : key;
        }
    }
}
