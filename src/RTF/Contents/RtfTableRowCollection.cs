using System;
using System.Collections.Generic;

namespace EvroTra.RTF.Contents
{
	/// <summary>
	/// Provides methods with which you view and edit the
	/// rows in an <see cref="RtfTable"/>.
	/// </summary>
	public class RtfTableRowCollection : ICollection<RtfTableRow>
	{
		#region Fields

		/// <summary>
		/// Holds the parent table of this row collecton.
		/// </summary>
		private RtfTable rtfTable;

		/// <summary>
		/// Holds the rows.
		/// </summary>
		private List<RtfTableRow> rows;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <param name="rtfTable">Specifies the parent rtf
		/// table that holds this collection.</param>
		internal RtfTableRowCollection(RtfTable rtfTable)
		{
			this.rows = new List<RtfTableRow>();
			this.rtfTable = rtfTable;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="RtfTableRow"/> at the
		/// specified position.
		/// </summary>
		public RtfTableRow this[int index]
		{
			get
			{
				return this.rows[index];
			}
		}
	
		#endregion

		#region Methods Overrload

		/// <summary>
		/// Gets the number of the rows in the collection.
		/// </summary>
		public int Count
		{
			get 
			{
				return this.rows.Count;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates a new empty row and adds it
		/// to the table.
		/// </summary>
		public void Add()
		{
			this.Add(new RtfTableRow(this.rtfTable.ColumnCount));
		}

		/// <summary>
		/// Adds the passed row to the table.
		/// </summary>
		/// <param name="rtfTableRow">Specifies the row to
		/// be added to the table.</param>
		public void Add(RtfTableRow rtfTableRow)
		{
			//	Validate that the row is valid.
			this.ValidateRow(rtfTableRow);

			//	Add the row to the table.
			int rowIndex = this.rows.Count;
			this.rows.Add(rtfTableRow);

			//	Update index on rtfTableRow.
			rtfTableRow.index = rowIndex;

			//	Update index on rows in rtfTableRow.
			foreach (RtfTableCell rtfTableCell in rtfTableRow.Cells)
				rtfTableCell.rowIndex = rowIndex;
		}

		/// <summary>
		/// Adds an range of rows to the table.
		/// </summary>
		/// <param name="rtfTableRows">Specifies the rows 
		/// to be added to the table.</param>
		public void AddRange(RtfTableRow[] rtfTableRows)
		{
			foreach (RtfTableRow rtfTableRow in rtfTableRows)
				if (rtfTableRow != null)
					this.Add(rtfTableRow);
				else
					this.Add();
		}

		/// <summary>
		/// Determines whether the collection contains a specific row.
		/// </summary>
		/// <param name="rtfTableRow">Specifies the row to locate</param>
		/// <returns>True if the row is found.</returns>
		public bool Contains(RtfTableRow rtfTableRow)
		{
			return this.rows.Contains(rtfTableRow);
		}

		/// <summary>
		/// Copies the rows of this collection to an array.
		/// </summary>
		/// <param name="array">The target array to 
		/// wich all rows of this collection should be copied.</param>
		/// <param name="arrayIndex">The index of the target array where
		/// this method starts copying the rows.</param>
		public void CopyTo(RtfTableRow[] array, int arrayIndex)
		{
			this.rows.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Validate that tht passed row 
		/// is valid for this table.
		/// </summary>
		/// <param name="rtfTableRow">Specifies the 
		/// row to validate.</param>
		private void ValidateRow(RtfTableRow rtfTableRow)
		{
			//	Make sure the passed cell is not null.
			if (rtfTableRow == null)
				throw new ArgumentNullException("rtfTableRow");

			//	Make sure the passed row doesn't belong to another table.
			if (rtfTableRow.rtfTable != null)
				throw new InvalidOperationException("rtfTableRow cannot belong to another table");

			//	Update RtfTable property.
			rtfTableRow.rtfTable = this.rtfTable;

			//	Uppdate the width of the row.
			rtfTableRow.rowWidth = this.rtfTable.width;
			rtfTableRow.Width = this.rtfTable.Width;

			//	Update allign of the row.
			rtfTableRow.rowAlign = this.rtfTable.Align;

			//	Update default cellstyle, columnstyle and celltext.
			foreach (RtfTableCell rtfTableCell in rtfTableRow.Cells)
			{
				//	Prevent out of range exceptions.
				if (this.rtfTable.ColumnCount > rtfTableCell.columnIndex)
					rtfTableCell.rtfTableColumn = this.rtfTable.Columns[rtfTableCell.columnIndex];

				//	If cell doesn't have its own style, use the default cellstyle.
				if (!rtfTableCell.Definition.IsCellStyleDefined)
				{
					if (rtfTableCell.rtfTableColumn != null &&
						rtfTableCell.rtfTableColumn.DefaultCellStyle != null)
					{
						//	Copy style from column.
						this.rtfTable.Columns[rtfTableCell.columnIndex].DefaultCellStyle.CopyTo(
							rtfTableCell.Definition.rtfTableCellStyle);
					}
					else
					{
						if (this.rtfTable.DefaultCellStyle != null)
						{
							//	Copy style from table.
							this.rtfTable.DefaultCellStyle.CopyTo(
								rtfTableCell.Definition.rtfTableCellStyle);
						}
					}
				}

				//	If the cellwidth is not defined use the width from the column.
				if (!rtfTableCell.Definition.CorrectWidthInternal && rtfTableCell.rtfTableColumn != null)
				{
					if (rtfTableCell.rtfTableColumn.HasWidth)
						rtfTableCell.Definition.Width = rtfTableCell.rtfTableColumn.Width;
				}
			}
		}

		#endregion

		#region Interface Methods

		#region ICollection<RtfTableRow> Members

		void ICollection<RtfTableRow>.Clear()
		{
		}

		bool ICollection<RtfTableRow>.IsReadOnly
		{
			get { return false; }
		}

		bool ICollection<RtfTableRow>.Remove(RtfTableRow item)
		{
			return false;
		}

		#endregion

		#region IEnumerable<RtfTableRow> Members

		IEnumerator<RtfTableRow> IEnumerable<RtfTableRow>.GetEnumerator()
		{
			return this.rows.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.rows.GetEnumerator();
		}

		#endregion

		#endregion
	}
}
