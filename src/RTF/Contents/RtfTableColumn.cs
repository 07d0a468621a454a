/*
 * Describes one table column and pushes column-level changes down to the cells of an attached
 * table. Width and default style are kept here, and while the column has a parent table each
 * setter rewrites the matching cell in every row. A standalone column only stores the values.
 */
using EvroTra.QuantityMagement;
using System.Collections.Generic;

namespace EvroTra.RTF.Contents
{
  public class RtfTableColumn
  {
    private int width = 9797;
    private bool hasWidth;
    /// <summary>
    /// Null clears the default style; cells whose definitions carry their own style are never
    /// overwritten.
    /// </summary>
    private RtfTableCellStyle defaultCellStyle;
    /// <summary>
    /// Stays -1 and parentTable stays null until the column is attached, so both setters skip the
    /// row loop before then.
    /// </summary>
    internal int columnIndex = -1;
    internal RtfTable parentTable;

    internal bool HasWidth => this.hasWidth;

    public RtfTableCellStyle DefaultCellStyle
    {
      get => this.defaultCellStyle;
      set
      {
        this.defaultCellStyle = value;
        if (this.parentTable == null)
          return;
        foreach (RtfTableRow row in this.parentTable.Rows)
        {
          if (!row[this.columnIndex].Definition.IsCellStyleDefined)
          {
            // Each cell gets its own copy of the default, so that editing one cell leaves the others.
            row[this.columnIndex].Definition.CellStyle = this.defaultCellStyle != null ? new RtfTableCellStyle() : null;
            this.defaultCellStyle?.CopyTo(row[this.columnIndex].Definition.CellStyle);
            // The assignment stores in IsFormattingIncluded whether a style exists, and paragraph
            // formatting is taken from the cell's style only when it does.
            if (row[this.columnIndex].IsFormattingIncluded = this.defaultCellStyle != null)
              row[this.columnIndex].Formatting = row[this.columnIndex].Definition.CellStyle.DefaultParagraphFormatting;
          }
        }
      }
    }

    public int Width
    {
      get => this.width;
      set
      {
        // Marks the width as explicit even when the column is not yet in a table.
        this.width = value;
        this.hasWidth = true;
        if (this.parentTable == null)
          return;
        foreach (RtfTableRow row in this.parentTable.Rows)
        {
          row[this.columnIndex].Definition.Width = this.width;
          // Every row is re-laid out because one cell width changing moves the cells after it.
          row.UpdateColumnsWidthInternal();
        }
      }
    }

    public RtfTable Table => this.parentTable;

    public int Index => this.columnIndex;

    public RtfTableColumn()
    {
    }

    /// <summary>
    /// The width is given in centimetres and stored in twips through the Width setter.
    /// </summary>
    public RtfTableColumn(float width) => this.Width = TwipConverter.ToTwip(width, MetricUnit.Centimeter);

    public RtfTableColumn(RtfTableCellStyle style) => this.DefaultCellStyle = style;

    public RtfTableColumn(float width, RtfTableCellStyle style)
    {
      this.Width = TwipConverter.ToTwip(width, MetricUnit.Centimeter);
      this.DefaultCellStyle = style;
    }
  }
}
