/*
 * Declares empty marker classes for RTF control words, each tagged with its token through
 * RtfToken; the page break derives from the document-content base, the others from the
 * paragraph-content base.
 */
namespace EvroTra.RTF.Contents
{
    [RtfToken("page")]
    public class RtfPageBreak : RtfDocumentContentBase { }
    [RtfToken("line")]
    public class RtfLineBreak : RtfParagraphContentBase { }
    [RtfToken("tab")]
    public class RtfTabCharacter : RtfParagraphContentBase { }
    [RtfToken("~")]
    public class RtfNonbreakingSpace : RtfParagraphContentBase { }
    [RtfToken("-")]
    public class RtfOptionalHyphen : RtfParagraphContentBase { }
}
