namespace EvroTra.RTF.Header
{
   /// <summary>
   /// A font of the document's font table.
   /// </summary>
   public class RtfFont
   {
      private string name;

      public RtfFont(string name)
      {
         this.name = name;
      }

      /// <summary>
      /// Gets the name of the font.
      /// </summary>
      public string Name
      {
         get { return this.name; }
      }
   }
}
