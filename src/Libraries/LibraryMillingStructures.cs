using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of milling support structure files.
    /// </summary>
    public class LibraryMillingStructures
    {
        #region Members

        private List<string> _files;
        #endregion
        /// <summary>
        /// Constructor: lists the files of the folder
        /// </summary>
        public LibraryMillingStructures()
        {
            _files = new List<string>();
            if (Directory.Exists(Kernel.Settings.FolderMillingSupportStructures))
                _files.AddRange(Directory.GetFiles(Kernel.Settings.FolderMillingSupportStructures).OrderBy(f => f, System.StringComparer.Ordinal));
        }
    }
}
