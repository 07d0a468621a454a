using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of scenario files.
    /// </summary>
    public class LibraryScenarios
    {
        #region Members

        private List<string> _files;
        #endregion
        /// <summary>
        /// Constructor: lists the files of the folder
        /// </summary>
        public LibraryScenarios()
        {
            _files = new List<string>();
            if (Directory.Exists(Kernel.Settings.FolderScenario))
                _files.AddRange(Directory.GetFiles(Kernel.Settings.FolderScenario).OrderBy(f => f, System.StringComparer.Ordinal));
        }
    }
}
