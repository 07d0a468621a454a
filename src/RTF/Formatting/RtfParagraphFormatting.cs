namespace EvroTra.RTF.Formatting
{
   /// <summary>
   /// The formatting of the paragraphs of a cell: their alignment (ql, qc or qr).
   /// </summary>
   public class RtfParagraphFormatting
   {
      private RtfParagraphAlign align = RtfParagraphAlign.Left;

      [RtfTag]
      public RtfParagraphAlign Align
      {
         get { return this.align; }
         set { this.align = value; }
      }
   }

   [RtfEnum(RtfEnumConversion.UseFirstChar, Prefix = "q")]
   public enum RtfParagraphAlign
   {
      Left,
      Center,
      Right
   }
}
