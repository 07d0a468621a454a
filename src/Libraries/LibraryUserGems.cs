using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of user gem files.
    /// </summary>
    public class LibraryUserGems
    {
        #region Members

        private List<string> _files;
        #endregion
        /// <summary>
        /// Constructor: lists the files of the folder
        /// </summary>
        public LibraryUserGems()
        {
            _files = new List<string>();
            if (Directory.Exists(Kernel.Settings.FolderUserGems))
                _files.AddRange(Directory.GetFiles(Kernel.Settings.FolderUserGems).OrderBy(f => f, System.StringComparer.Ordinal));
        }
    }
}
