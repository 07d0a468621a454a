namespace EvroTra.RTF
{
	/// <summary>
	/// Base class of everything a <see cref="RtfDocument"/> holds in its contents.
	/// </summary>
	public abstract class RtfDocumentContentBase {

		private RtfDocument _rtfDocument;

		internal virtual RtfDocument RtfDocumentInternal {
			get { return _rtfDocument; }
			set { _rtfDocument = value; }
		}

		/// <summary>
		/// Gets the document this content belongs to.
		/// </summary>
		public RtfDocument RtfDocument {
			get { return RtfDocumentInternal; }
			internal set { RtfDocumentInternal = value; }
		}
	}
}
