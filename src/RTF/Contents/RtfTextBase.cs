using System.Text;

namespace EvroTra.RTF.Contents
{
    /// <summary>
    /// Base class of all RTF text content
    /// </summary>
    public abstract class RtfParagraphContentBase
	{
        internal RtfParagraphBase paragraph = null;

		protected RtfParagraphContentBase ()
		{
		}
		
        /// <summary>
        /// Gets the paragraph that this field belongs to.
        /// </summary>
        public RtfParagraphBase Paragraph
        {
            get { return paragraph; }
        }
		
	}

	/// <summary>
	/// A raw text string within the RTF markup.
	/// </summary>
    public abstract class RtfTextBase : RtfParagraphContentBase
    {

        protected System.Text.StringBuilder sb;

        public RtfTextBase()
            : base()
        {
            sb = new StringBuilder();
        }

        public RtfTextBase(string text)
            : base()
        {
            sb = new StringBuilder(text);
        }

		/// <summary>
		/// Appends the specified text to the content.
		/// </summary>
		/// <param name="text">Text to append to content.</param>
        public void AppendText(string text)
        {
            sb = sb.Append(text);
        }     		
    }
}
