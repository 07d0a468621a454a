/*
 * Holds a table's column definitions in order and ties each column to its owning table and to the
 * row cells at its position. A column joins only through Add. Add first rejects null or
 * already-owned columns and sets the back-reference to the table. It then stores the column's
 * position and links the cell at that position in every existing row, so columns and cells line up
 * whether columns or rows are created first.
 */
namespace EvroTra.RTF.Contents
{
    using System;
    using System.Collections.Generic;

    public class RtfTableColumnCollection : ICollection<RtfTableColumn>
    {
        /// <summary>
        /// Owning table. It becomes the parent of each added column, and its rows are scanned for
        /// cells to link.
        /// </summary>
        private RtfTable _table;
        private List<RtfTableColumn> _rtfTableColumns;

        /// <summary>
        /// Internal, so instances are built only within this assembly. The table passed here
        /// becomes the parent of every column added later.
        /// </summary>
        internal RtfTableColumnCollection(RtfTable table)
        {
            _rtfTableColumns = new List<RtfTableColumn>();
            _table = table;
        }

        public RtfTableColumn this[int index]
        {
            get { return _rtfTableColumns[index]; }
        }

        public int Count
        {
            get { return _rtfTableColumns.Count; }
        }

        /// <summary>
        /// Appends a column with default settings, using the same checks and linking as
        /// Add(RtfTableColumn).
        /// </summary>
        public void Add()
        {
            Add(new RtfTableColumn());
        }

        public void Add(RtfTableColumn rtfTableColumn)
        {
            CheckRtfTableColumn(rtfTableColumn);

            // The new column's index is the count before appending, so the first column gets 0,
            // the second 1, and so on.
            int index = _rtfTableColumns.Count;
            _rtfTableColumns.Add(rtfTableColumn);
            rtfTableColumn.columnIndex = index;

            // if existing rows have these cells defined as well... these cells need a reference to the column
            foreach (RtfTableRow rtfTableRow in _table.Rows)
            {
                // Only rows that already reach this index are linked. For example, adding the
                // third column (index 2) links cell 2 of a row with 3 cells and skips a row with
                // only 2.
                if (rtfTableRow.Cells.Count > index)
                {
                    rtfTableRow.Cells[index].RtfTableColumn = rtfTableColumn;
                }
            }
        }

        /// <summary>
        /// Each null entry becomes a fresh default column, so every array slot still yields a
        /// column and indices match array positions. A column that fails the check throws partway
        /// through, leaving the earlier columns added.
        /// </summary>
        public void AddRange(RtfTableColumn[] rtfTableColumns)
        {
            foreach (RtfTableColumn rtfTableColumn in rtfTableColumns)
            {
                if (rtfTableColumn != null)
                {
                    Add(rtfTableColumn);
                }
                else
                {
                    Add(new RtfTableColumn());
                }
            }
        }

        public bool Contains(RtfTableColumn rtfTableColumn)
        {
            return _rtfTableColumns.Contains(rtfTableColumn);
        }

        public void CopyTo(RtfTableColumn[] array, int arrayIndex)
        {
            _rtfTableColumns.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Checks a rtfTableColumn to see if it is being properly added to the collection
        /// </summary>
        private void CheckRtfTableColumn(RtfTableColumn rtfTableColumn)
        {
            // is the provided rtfTableColumn null?
            if (rtfTableColumn == null)
            {
                throw new ArgumentNullException("rtfTableColumn");
            }

            // is this rtfTableColumn already part of a table, cannot have a rtfTableColumn twice
            if (rtfTableColumn.parentTable != null)
            {
                // The parent is set just below, right after these checks, so adding the same
                // column a second time throws, whether to this table or another.
                throw new InvalidOperationException("RtfTableColumn already belongs to a Rtf Table. Can't re-add it to a new one!");
            }

            // we have a valid column. we can do a backreference right now
            rtfTableColumn.parentTable = _table;
        }

        void ICollection<RtfTableColumn>.Clear()
        {
            // we do not need to clear
        }

        bool ICollection<RtfTableColumn>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<RtfTableColumn>.Remove(RtfTableColumn rtfTableColumn)
        {
            return false;
        }

        #region IEnumerable<RtfTableColumn> Members

        IEnumerator<RtfTableColumn> IEnumerable<RtfTableColumn>.GetEnumerator()
        {
            return _rtfTableColumns.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _rtfTableColumns.GetEnumerator();
        }

        #endregion
    }
}
