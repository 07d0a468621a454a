/*
 * Loads the side curves at construction: each .dat file of the side curves folder, in ordinal name
 * order, is deserialized with BinaryFormatter through StoredTypesBinder and cast to SideCurve. A
 * file that fails at any step is passed over without a message, so the list holds only the files
 * that read.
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
    /// Library of side curves (the .dat files SideCurve.Save writes).
    /// </summary>
    public class LibrarySideCurves
    {
        #region Members

        private List<SideCurve> _sideCurves;
        #endregion
        /// <summary>
        /// Constructor: reads the side curves folder
        /// </summary>
        public LibrarySideCurves()
        {
            _sideCurves = new List<SideCurve>();
            if (!Directory.Exists(Kernel.Settings.FolderSideCurves))
                return;

            // With a three-letter extension pattern, Directory.GetFiles also matches longer
            // extensions that begin with .dat.
            foreach (string file in Directory.GetFiles(Kernel.Settings.FolderSideCurves, "*.dat").OrderBy(f => f, System.StringComparer.Ordinal))
            {
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new StoredTypesBinder();
                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        _sideCurves.Add((SideCurve)bf.Deserialize(fs));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
