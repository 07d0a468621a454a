using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of texture files.
    /// </summary>
    public class LibraryTextures
    {
        #region Members

        private List<string> _files;
        #endregion
        /// <summary>
        /// Constructor: lists the files of the folder
        /// </summary>
        public LibraryTextures()
        {
            _files = new List<string>();
            if (Directory.Exists(Kernel.Settings.FolderTextures))
                _files.AddRange(Directory.GetFiles(Kernel.Settings.FolderTextures).OrderBy(f => f, System.StringComparer.Ordinal));
        }
    }
}
