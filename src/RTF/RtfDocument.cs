/*
 * An RTF document: its font table and its contents (paragraphs, tables, rows, page breaks), in order.
 * Save writes the document as RTF text through RtfWriter.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using EvroTra.RTF.Header;

namespace EvroTra.RTF
{
	public class RtfDocument {

		private RtfFontCollection _fonts;
		private RtfDocumentContentCollection _contents;

		/// <summary>
		/// Creates an empty document whose default font (index 0) is Arial.
		/// </summary>
		public RtfDocument() {
			_fonts = new RtfFontCollection();
			_fonts.Add(new RtfFont("Arial"));
			_contents = new RtfDocumentContentCollection(this);
		}

		/// <summary>
		/// Gets the font table; contents refer to a font by its index.
		/// </summary>
		public RtfFontCollection Fonts {
			get { return _fonts; }
		}

		/// <summary>
		/// Gets the contents of the document in the order they are written.
		/// </summary>
		public Collection<RtfDocumentContentBase> Contents {
			get { return _contents; }
		}

		/// <summary>
		/// Gets the document as RTF text.
		/// </summary>
		public override string ToString() {
			return RtfWriter.Write(this);
		}

		/// <summary>
		/// Writes the document as an RTF file.
		/// </summary>
		public void Save(string fileName) {
			File.WriteAllText(fileName, ToString(), Encoding.ASCII);
		}

		private class RtfDocumentContentCollection : Collection<RtfDocumentContentBase> {

			private RtfDocument _owner;

			internal RtfDocumentContentCollection(RtfDocument owner) {
				_owner = owner;
			}

			protected override void InsertItem(int index, RtfDocumentContentBase item) {
				item.RtfDocumentInternal = _owner;
				base.InsertItem(index, item);
			}
		}
	}
}
