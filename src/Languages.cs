namespace EvroTra
{
    /// <summary>
    /// Words of the user interface in the current language.
    /// </summary>
    public static class Languages
    {
        public static string Translation(string word)
        {
            return word;
        }
    }
}
