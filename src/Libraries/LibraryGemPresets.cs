using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of gem preset files.
    /// </summary>
    public class LibraryGemPresets
    {
        #region Members

        private List<string> _files;
        #endregion
        /// <summary>
        /// Constructor: lists the files of the folder
        /// </summary>
        public LibraryGemPresets()
        {
            _files = new List<string>();
            if (Directory.Exists(Kernel.Settings.FolderGemPresets))
                _files.AddRange(Directory.GetFiles(Kernel.Settings.FolderGemPresets).OrderBy(f => f, System.StringComparer.Ordinal));
        }
    }
}
