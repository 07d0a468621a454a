/*
 * The definition of a table cell that the row writes before its cells: the cell's width in twips
 * and its style. A width given through Width is kept when the row spreads its width over the cells;
 * the row sets the others through WidthInternal.
 */
using System.Collections;
using System.Collections.Generic;

namespace EvroTra.RTF.Contents
{
    public class RtfTableCellDefinition
    {
        private int width;
        private bool hasWidth;
        internal RtfTableCellStyle rtfTableCellStyle = new RtfTableCellStyle();
        internal bool IsCellStyleDefined;

        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                hasWidth = true;
            }
        }

        internal int WidthInternal
        {
            get { return width; }
            set { width = value; }
        }

        internal bool CorrectWidthInternal
        {
            get { return hasWidth; }
        }

        public RtfTableCellStyle CellStyle
        {
            get { return rtfTableCellStyle; }
            set { rtfTableCellStyle = value; }
        }
    }

    public class RtfTableCellDefinitionCollection : IEnumerable<RtfTableCellDefinition>
    {
        private RtfTableRow rtfTableRow;
        private List<RtfTableCellDefinition> definitions = new List<RtfTableCellDefinition>();

        internal RtfTableCellDefinitionCollection(RtfTableRow rtfTableRow)
        {
            this.rtfTableRow = rtfTableRow;
        }

        public RtfTableCellDefinition this[int index]
        {
            get { return definitions[index]; }
        }

        public int Count
        {
            get { return definitions.Count; }
        }

        public void Add(RtfTableCellDefinition definition)
        {
            definitions.Add(definition);
        }

        public IEnumerator<RtfTableCellDefinition> GetEnumerator()
        {
            return definitions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return definitions.GetEnumerator();
        }
    }

    /// <summary>
    /// The style of a cell: the formatting of its paragraphs.
    /// </summary>
    public class RtfTableCellStyle
    {
        private Formatting.RtfParagraphFormatting defaultParagraphFormatting = new Formatting.RtfParagraphFormatting();

        public Formatting.RtfParagraphFormatting DefaultParagraphFormatting
        {
            get { return defaultParagraphFormatting; }
            set { defaultParagraphFormatting = value; }
        }

        /// <summary>
        /// Copies this style into another.
        /// </summary>
        public void CopyTo(RtfTableCellStyle style)
        {
            style.DefaultParagraphFormatting.Align = defaultParagraphFormatting.Align;
        }
    }
}
