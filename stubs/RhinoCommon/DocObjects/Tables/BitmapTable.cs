// RhinoCommon stand-in: Rhino.DocObjects.Tables.BitmapTable, the bitmap files a document refers to.
using System;
using System.Collections.Generic;
using System.IO;

namespace Rhino.DocObjects.Tables
{
  public partial class BitmapTable
  {
    readonly List<string> m_files = new List<string>();

    internal BitmapTable(RhinoDoc doc)
    {
    }

    /// <summary>Adds the bitmap file; returns its index, or -1 when the file cannot be read.</summary>
    public int AddBitmap(string bitmapFilename, bool replaceExisting)
    {
      if (string.IsNullOrEmpty(bitmapFilename) || !File.Exists(bitmapFilename))
        return -1;
      string full = Path.GetFullPath(bitmapFilename);
      int index = m_files.FindIndex(f => string.Equals(f, full, StringComparison.OrdinalIgnoreCase));
      if (index >= 0)
        return index;
      m_files.Add(full);
      return m_files.Count - 1;
    }
  }
}
