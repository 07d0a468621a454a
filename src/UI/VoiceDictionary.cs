/*
 * Wraps a map from strings to string arrays that the constructor creates empty; LoadDictionary
 * adds nothing and returns true.
 */
using System.Collections.Generic;

namespace EvroTra.UI
{
    public class VoiceDictionary
    {
        Dictionary<string, string[]> dictionary;

        public VoiceDictionary()
        {
            dictionary = new Dictionary<string,string[]>();
        }

        public bool LoadDictionary()
        {
            return true;
        }
    }
}
