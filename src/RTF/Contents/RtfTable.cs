/*
 * A table: its columns (width and default cell style of each) and its rows. Rows added to the table
 * take its width, alignment, columns and default cell style.
 */
using EvroTra.RTF.Formatting;

namespace EvroTra.RTF.Contents
{
    public class RtfTable : RtfDocumentContentBase
    {
        internal int width = 9797;
        private RtfTableAlign align = RtfTableAlign.Center;
        private RtfTableCellStyle defaultCellStyle;
        private RtfTableRowCollection rows;
        private RtfTableColumnCollection columns;

        public RtfTable()
        {
            rows = new RtfTableRowCollection(this);
            columns = new RtfTableColumnCollection(this);
        }

        [RtfElement]
        public RtfTableRowCollection Rows
        {
            get { return rows; }
        }

        public RtfTableColumnCollection Columns
        {
            get { return columns; }
        }

        public int ColumnCount
        {
            get { return columns.Count; }
        }

        /// <summary>
        /// Gets or sets the width of the table in twips; rows added later take it.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public RtfTableAlign Align
        {
            get { return align; }
            set { align = value; }
        }

        public RtfTableCellStyle DefaultCellStyle
        {
            get { return defaultCellStyle; }
            set { defaultCellStyle = value; }
        }
    }
}
