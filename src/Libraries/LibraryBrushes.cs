/*
 * Builds the list of emboss brushes once, at construction, from every file of the brushes folder
 * in ordinal name order. A file becomes a brush only when its Brush reports itself valid, and a
 * missing folder leaves the list empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvroTra.Artistic.RhinoEmboss.Brushes;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of emboss brushes (one curve file a brush).
    /// </summary>
    public class LibraryBrushes
    {
        #region Members

        private List<Brush> _brushes;
        #endregion
        /// <summary>
        /// Constructor: reads the brushes folder
        /// </summary>
        public LibraryBrushes()
        {
            _brushes = new List<Brush>();
            if (!Directory.Exists(Kernel.Settings.FolderBrushes))
                return;

            // Ordinal order ignores culture and the file system's order, so "B.crv" comes before
            // "a.crv".
            foreach (string file in Directory.GetFiles(Kernel.Settings.FolderBrushes).OrderBy(f => f, System.StringComparer.Ordinal))
            {
                Brush brush = new Brush(file);
                if (brush.IsValid())
                    _brushes.Add(brush);
            }
        }

        #region Properties
        /// <summary>
        /// Hands out the list itself, so a caller's changes show in the library.
        /// </summary>
        public List<Brush> Brushes
        {
            get { return _brushes; }
        }

        #endregion
    }
}
