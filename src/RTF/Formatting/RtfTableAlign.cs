namespace EvroTra.RTF.Formatting
{
   /// <summary>
   /// Where a table row stands on the page: trql, trqc or trqr.
   /// </summary>
   [RtfEnum(RtfEnumConversion.UseFirstChar, Prefix = "trq")]
   public enum RtfTableAlign
   {
      Left,
      Center,
      Right
   }
}
