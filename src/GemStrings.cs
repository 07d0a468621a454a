/*
 * Holds four gem texts as compile-time constants, so callers get the values built into their own
 * compiled code.
 */
namespace EvroTra
{
    /// <summary>
    /// Strings of the gems.
    /// </summary>
    public static class GemStrings
    {
        public const string _GemBrilliant = "Brilliant";
        public const string _GemObjectNotInDocument = "The gem object is not in the document.";
        public const string _GemObjectShortDescriptionPlural = "gems";
        public const string _GemObjectShortDescriptionSingular = "gem";
    }
}
