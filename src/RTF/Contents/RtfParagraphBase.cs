namespace EvroTra.RTF.Contents
{
    /// <summary>
    /// Base class of the elements that hold paragraph contents (text, images, breaks): a paragraph or
    /// a table cell.
    /// </summary>
    public abstract class RtfParagraphBase : RtfDocumentContentBase
    {
        private RtfParagraphContentsCollection contents;

        protected RtfParagraphBase()
        {
            contents = new RtfParagraphContentsCollection(this);
        }

        /// <summary>
        /// Gets the contents of the paragraph in the order they are written.
        /// </summary>
        [RtfElement]
        public RtfParagraphContentsCollection Contents
        {
            get { return contents; }
        }

        /// <summary>
        /// Gets the document the paragraph belongs to.
        /// </summary>
        [RtfNavigation]
        public RtfDocument OwnerDocument
        {
            get { return RtfDocumentInternal; }
            internal set { RtfDocumentInternal = value; }
        }
    }

    /// <summary>
    /// A paragraph of the document or of another container.
    /// </summary>
    [RtfTag("pard")]
    [RtfControlWord("par")]
    public class RtfParagraph : RtfParagraphBase
    {
        private RtfParagraphBase parentContainer;

        public RtfParagraph()
        {
        }

        /// <summary>
        /// Creates a paragraph holding the given text.
        /// </summary>
        public RtfParagraph(string text)
        {
            Contents.Add(new RtfText(text));
        }

        /// <summary>
        /// Gets the container the paragraph was added to, or null.
        /// </summary>
        [RtfNavigation]
        public RtfParagraphBase ParentContainer
        {
            get { return parentContainer; }
            internal set { parentContainer = value; }
        }
    }

    /// <summary>
    /// Plain text within a paragraph.
    /// </summary>
    public class RtfText : RtfTextBase
    {
        public RtfText(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text
        {
            get { return sb.ToString(); }
        }
    }
}
