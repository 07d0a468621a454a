/*
 * Loads the second ring profiles at construction by reading every file of the second ring folder
 * in ordinal name order. Each file is deserialized through StoredTypesBinder and cast to
 * SecondRingProfile. A file that fails to open, deserialize or cast is passed over and the rest
 * still load, and a missing folder gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using EvroTra.Geometry;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of second ring profiles (BinaryFormatter files).
    /// </summary>
    public class LibrarySecondRing
    {
        #region Members

        private List<SecondRingProfile> _profiles;
        #endregion
        /// <summary>
        /// Constructor: reads the second ring folder
        /// </summary>
        public LibrarySecondRing()
        {
            _profiles = new List<SecondRingProfile>();
            if (!Directory.Exists(Kernel.Settings.FolderSecondRing))
                return;

            // No search pattern is given, so every file of the folder is tried, whatever its
            // extension.
            foreach (string file in Directory.GetFiles(Kernel.Settings.FolderSecondRing).OrderBy(f => f, System.StringComparer.Ordinal))
            {
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new StoredTypesBinder();
                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        _profiles.Add((SecondRingProfile)bf.Deserialize(fs));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
