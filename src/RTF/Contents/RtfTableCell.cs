/*
 * A cell of a table row: its paragraph contents and its definition (width and style). The row, the
 * column and the indices are set by the collections that the cell is added to.
 */
using EvroTra.RTF.Formatting;

namespace EvroTra.RTF.Contents
{
    [RtfTag("pard")]
    [RtfControlWord("cell")]
    public class RtfTableCell : RtfParagraphBase
    {
        internal int rowIndex = -1;
        internal int columnIndex = -1;
        internal RtfTableColumn rtfTableColumn;
        private RtfTableRow rtfTableRow;
        private RtfTableCellDefinition definition = new RtfTableCellDefinition();
        private bool isFormattingIncluded;
        private RtfParagraphFormatting formatting;

        public RtfTableCell()
        {
        }

        public RtfTableCell(string text)
        {
            Contents.Add(new RtfText(text));
        }

        public RtfTableCell(RtfParagraphContentBase content)
        {
            Contents.Add(content);
        }

        public RtfTableCellDefinition Definition
        {
            get { return definition; }
        }

        [RtfNavigation]
        public RtfTableRow RtfTableRow
        {
            get { return rtfTableRow; }
            internal set { rtfTableRow = value; }
        }

        [RtfNavigation]
        public RtfTableColumn RtfTableColumn
        {
            get { return rtfTableColumn; }
            internal set { rtfTableColumn = value; }
        }

        public int RowIndex
        {
            get { return rowIndex; }
            internal set { rowIndex = value; }
        }

        public int ColumnIndex
        {
            get { return columnIndex; }
            internal set { columnIndex = value; }
        }

        /// <summary>
        /// Gets or sets whether the cell's paragraphs are written with <see cref="Formatting"/>.
        /// </summary>
        public bool IsFormattingIncluded
        {
            get { return isFormattingIncluded; }
            set { isFormattingIncluded = value; }
        }

        public RtfParagraphFormatting Formatting
        {
            get { return formatting; }
            set { formatting = value; }
        }
    }
}
