/*
 * Keeps an ordered list of tripod names, the ".tri" file names without extension found in the
 * folder given by Kernel.Settings.FolderTripods, and manages those files. The constructor fills
 * the list through Refresh. Add and Remove change the folder on disk and then call Refresh so the
 * list follows the files. GiveMeNext and GiveMeOne read only the cached list, while FindPathByName
 * queries the folder directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


namespace EvroTra.Libraries
{
    public class LibraryTripods
    {
        #region Members

        /// <summary>
        /// Names without folder or extension, in the ordinal order built by Refresh; the setter
        /// lets a caller replace the whole list.
        /// </summary>
        private List<string> _TripodFileName;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public LibraryTripods()
        {
            _TripodFileName = new List<string>();
            this.Refresh();
        }

        #region Properties
        public List<string> TripodFileName
        {
            get { return _TripodFileName; }
            set { _TripodFileName = value; }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Update list of tripod names
        /// </summary>
        public void Refresh()
        {
            // A missing folder leaves the list untouched rather than cleared, so earlier names
            // remain.
            if (!Directory.Exists(Kernel.Settings.FolderTripods))
                return;
            _TripodFileName.Clear();

            string[] tripodFiles = Directory.GetFiles(Kernel.Settings.FolderTripods, "*.tri");
            // Ordinal sorting makes the order, and so the cycle of GiveMeNext, independent of
            // culture and of file system enumeration order.
            System.Array.Sort(tripodFiles, System.StringComparer.Ordinal);

            foreach (var tripod in tripodFiles)
            {
                _TripodFileName.Add(Path.GetFileNameWithoutExtension(tripod));
            }
        }
        /// <summary>
        /// Give next tripod name
        /// </summary>
        /// <param name="currentTripodName"></param>
        /// <returns></returns>
        public string GiveMeNext(string currentTripodName)
        {
            if (_TripodFileName == null || _TripodFileName.Count == 0)
                return string.Empty;

            // FindIndex yields -1 for an unknown name, so the increment below turns it into 0 and
            // the first name is returned.
            int _Index = _TripodFileName.FindIndex(d => d == currentTripodName);
            _Index += 1;
            // Wraps around: with three names, the last one at index 2 becomes 3, which maps back
            // to index 0.
            if (_Index >= _TripodFileName.Count)
                _Index = 0;

            return _TripodFileName[_Index];
        }
        /// <summary>
        /// Get first size name
        /// </summary>
        /// <returns></returns>
        public string GiveMeOne()
        {
            if (_TripodFileName == null || _TripodFileName.Count == 0)
                return string.Empty;

            return _TripodFileName[0];
        }
        /// <summary>
        /// Find a tripod name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string FindPathByName(string name)
        {
            string[] files = Directory.GetFiles(Kernel.Settings.FolderTripods, "*.tri");
            System.Array.Sort(files, System.StringComparer.Ordinal);
            // Matches only when the combined path equals an entry exactly, case included; the
            // result is the file name with its extension, or empty when absent.
            var find = files.ToList().Find(d => d == Path.Combine(Kernel.Settings.FolderTripods, name + ".tri"));

            if (find == Path.Combine(Kernel.Settings.FolderTripods, name + ".tri"))
                return Path.GetFileName(find);
            else return string.Empty;
        }
        /// <summary>
        /// Add a tripod file
        /// </summary>
        /// <param name="path"></param>
        public bool Add(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    string file = Path.GetFileName(path);
                    if (string.IsNullOrEmpty(file))
                        return false;

                    string destination = Path.Combine(Kernel.Settings.FolderTripods, file);
                    
                    // Overwrites any tripod with the same file name; any IO failure lands in the
                    // catch and returns false.
                    File.Copy(path, destination, true);
                    this.Refresh();
                    return true;
                }
                else return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Remove tripod file
        /// </summary>
        /// <param name="name">File name</param>
        /// <returns></returns>
        public bool Remove(string name)
        {
            try
            {
                // The name must include the extension, since it is combined with the folder as is.
                string path = Path.Combine(Kernel.Settings.FolderTripods, name);
                if (File.Exists(path))
                {
                    File.Delete(path);
                    this.Refresh();
                    return true;
                }
                else return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
