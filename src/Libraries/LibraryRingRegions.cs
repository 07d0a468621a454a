using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvroTra.Geometry;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of ring sizes by region (one .txt file a region).
    /// </summary>
    public class LibraryRingRegions
    {
        #region Members

        private List<RingRegion> _regions;
        #endregion
        /// <summary>
        /// Constructor: reads the regions of the ring sizes folder
        /// </summary>
        public LibraryRingRegions()
        {
            _regions = new List<RingRegion>();
            if (!Directory.Exists(Kernel.Settings.FolderRingSizes))
                return;

            foreach (string file in Directory.GetFiles(Kernel.Settings.FolderRingSizes, "*.txt").OrderBy(f => f, System.StringComparer.Ordinal))
                _regions.Add(new RingRegion(file));
        }
    }
}
