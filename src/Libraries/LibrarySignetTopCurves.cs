using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of signet top curve files.
    /// </summary>
    public class LibrarySignetTopCurves
    {
        #region Members

        private List<string> _files;
        #endregion
        /// <summary>
        /// Constructor: lists the files of the folder
        /// </summary>
        public LibrarySignetTopCurves()
        {
            _files = new List<string>();
            if (Directory.Exists(Kernel.Settings.FolderSignetTopCurves))
                _files.AddRange(Directory.GetFiles(Kernel.Settings.FolderSignetTopCurves).OrderBy(f => f, System.StringComparer.Ordinal));
        }
    }
}
