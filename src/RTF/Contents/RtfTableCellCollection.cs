/*
 * Holds the cells of one table row and wires each added cell into the row, the table grid and its
 * column. Add checks that the cell is new and points it at the row and the row's document. It then
 * appends the cell's definition to the row's definitions, stamps the cell's column and row indices
 * and links the table column at the same index. Unless the definition reports its own width or
 * style, Add fills these from column or table defaults. Every add ends with the row recalculating
 * auto-sized column widths, so adding many cells repeats that work once per cell.
 */
namespace EvroTra.RTF.Contents
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class RtfTableCellCollection : ICollection<RtfTableCell>
    {
        /// <summary>
        /// Owning row. It supplies the definitions list, row index, table and document reference to
        /// each added cell.
        /// </summary>
        private RtfTableRow _rtfTableRow;
        private List<RtfTableCell> _rtfTableCells;

        /// <summary>
        /// Internal, so instances are built only within this assembly. The row given here becomes
        /// the owner of every added cell.
        /// </summary>
        internal RtfTableCellCollection(RtfTableRow rtfTableRow)
        {
            _rtfTableCells = new List<RtfTableCell>();
            _rtfTableRow = rtfTableRow;
        }

        public RtfTableCell this[int index]
        {
            get { return _rtfTableCells[index]; }
            // The setter replaces the slot directly. It skips the checks, back-references, index
            // stamping and definition registration that Add performs.
            set { _rtfTableCells[index] = value; }
        }

        public int Count
        {
            get { return _rtfTableCells.Count; }
        }

        public void Add()
        {
            Add(new RtfTableCell());
        }

        public void Add(RtfTableCell rtfTableCell)
        {
            CheckRtfTableCell(rtfTableCell);

            // The column index is the count before appending, so a row's first cell gets 0.
            int index = _rtfTableCells.Count;
            _rtfTableCells.Add(rtfTableCell);

            // also make sure we have the column definition in our row definition (otherwise writing rtf will fail later on)
            _rtfTableRow.Definitions.Add(rtfTableCell.Definition);

            // link the column index and the row index (this needed for our grid logic)
            rtfTableCell.ColumnIndex = index;
            // The row index is read from the row at add time.
            rtfTableCell.RowIndex = _rtfTableRow.Index;

            // now, we might have a bunch of columns predefined in the table before being added
            // so set the rtfTableColumn accordingly
            RtfTable rtfTable = _rtfTableRow.Table;
            if (rtfTable != null)
            {
                // Cells beyond the table's column count get no column link. With 2 columns, for
                // example, the cell at index 2 stays unlinked.
                if (rtfTable.ColumnCount > index)
                {
                    // we still have a refence to the column property defined at this point
                    rtfTableCell.RtfTableColumn = rtfTable.Columns[index];
                }
            }

            // if the userd did not specify a width OR or default style, use the values specified at the column level
            if (rtfTableCell.Definition.CorrectWidthInternal == false)
            {
                if (rtfTable != null)
                {
                    if (rtfTable.ColumnCount > index)
                    {
                        // A column overrides the cell width only when it reports HasWidth.
                        // Otherwise the definition keeps its current width.
                        if (rtfTable.Columns[index].HasWidth)
                        {
                            rtfTableCell.Definition.Width = rtfTable.Columns[index].Width;
                        }
                    }
                }
            }

            if (rtfTableCell.Definition.IsCellStyleDefined == false)
            {
                if (rtfTable != null)
                {
                    if (rtfTable.ColumnCount > index)
                    {
                        // Style precedence is the column default, then the table default, then a
                        // new RtfTableCellStyle. A default is passed to CopyTo with the cell's
                        // current style as the target, while the last fallback assigns a new style
                        // object.
                        if (rtfTable.Columns[index].DefaultCellStyle != null)
                        {
                            rtfTable.Columns[index].DefaultCellStyle.CopyTo(rtfTableCell.Definition.CellStyle);
                        }
                        else if (rtfTable.DefaultCellStyle != null)
                        {
                            rtfTable.DefaultCellStyle.CopyTo(rtfTableCell.Definition.CellStyle);
                        }
                        else
                        {
                            rtfTableCell.Definition.CellStyle = new RtfTableCellStyle();
                        }
                    }
                    else if (rtfTable.DefaultCellStyle != null)
                    {
                        rtfTable.DefaultCellStyle.CopyTo(rtfTableCell.Definition.CellStyle);
                    }
                    else
                    {
                        rtfTableCell.Definition.CellStyle = new RtfTableCellStyle();
                    }
                }
                else
                {
                    // A row with no table gives the cell a new default style.
                    rtfTableCell.Definition.CellStyle = new RtfTableCellStyle();
                }
            }

            // recalculate the auto sizes
            _rtfTableRow.UpdateColumnsWidthInternal();            
        }

        /// <summary>
        /// Wraps plain text in a new cell and adds it through the full Add path.
        /// </summary>
        public void Add(string text)
        {
            Add(new RtfTableCell(text));
        }

        public void Add(RtfParagraphContentBase text)
        {
            Add(new RtfTableCell(text));
        }

        /// <summary>
        /// Each null entry becomes an empty default cell, so array positions still map to column
        /// indices.
        /// </summary>
        public void AddRange(RtfTableCell[] rtfTableCells)
        {
            foreach (RtfTableCell rtfTableCell in rtfTableCells)
            {
                if (rtfTableCell != null)
                {
                    Add(rtfTableCell);
                }
                else
                {
                    Add(new RtfTableCell());
                }
            }
        }

        public bool Contains(RtfTableCell rtfTableCell)
        {
            return _rtfTableCells.Contains(rtfTableCell);
        }

        public void CopyTo(RtfTableCell[] array, int arrayIndex)
        {
            _rtfTableCells.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Checks a rtfTableCell to see if it is being properly added to the collection
        /// </summary>
        private void CheckRtfTableCell(RtfTableCell rtfTableCell)
        {
            // is the provided rtfTableCell null?
            if (rtfTableCell == null)
            {
                throw new ArgumentNullException("rtfTableCell");
            }

            // is this rtfTableCell already part of a table, cannot have a rtfTableCell twice
            if (rtfTableCell.RtfTableRow != null)
            {
                // The row is set just below this check, so adding the same cell again throws,
                // whether to this row or another.
                throw new InvalidOperationException("RtfTableCell already belongs to a Rtf TableRow. Can't re-add it to a new one!");
            }

            // we have a valid cell. we can do a backreference right now
            // provide infinite look-up
            rtfTableCell.RtfTableRow = _rtfTableRow;

            // share the row's document reference
            rtfTableCell.RtfDocument = _rtfTableRow.RtfDocument;
        }

        void ICollection<RtfTableCell>.Clear()
        {
            // we do not need to clear
        }

        bool ICollection<RtfTableCell>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<RtfTableCell>.Remove(RtfTableCell rtfTableCell)
        {
            return false;
        }

        #region IEnumerable<RtfTableCell> Members

        IEnumerator<RtfTableCell> IEnumerable<RtfTableCell>.GetEnumerator()
        {
            return _rtfTableCells.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _rtfTableCells.GetEnumerator();
        }

        #endregion
    }
}
