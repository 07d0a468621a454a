namespace EvroTra.RTF.Formatting
{
   /// <summary>
   /// The space between the text and the border of the cells of a row, in twips.
   /// </summary>
   public class RtfTableRowPadding
   {
      private int gap = 108;

      /// <summary>
      /// Gets or sets half the space between the cells of the row.
      /// </summary>
      [RtfTag(@"trgaph")]
      public int Gap
      {
         get { return this.gap; }
         set { this.gap = value; }
      }
   }
}
