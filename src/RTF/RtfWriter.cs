/*
 * Writes an RtfDocument as RTF text. The attributes of the model say what each element writes: the
 * control word of its class before its members (RtfTag, IndexedName, RtfToken), its tagged members as
 * control words with their values, its element members in turn, its text data, and the control word
 * that closes it (RtfControlWord); EnclosingGroup puts it in braces. Navigation members are skipped.
 * A row's cell definitions are written as the right edges of its cells (cellx), and a cell's
 * paragraphs are marked as in the table (intbl).
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using Annotations;
using EvroTra.RTF.Contents;

namespace EvroTra.RTF
{
	internal static class RtfWriter {

		internal static string Write(RtfDocument document) {
			StringBuilder rtf = new StringBuilder();
			rtf.Append(@"{\rtf1\ansi\deff0{\fonttbl");
			for (int i = 0; i < document.Fonts.Count; i++)
				rtf.Append(@"{\f").Append(i).Append(' ').Append(document.Fonts[i].Name).Append(";}");
			rtf.Append("}\r\n");
			int cellRight = 0;
			foreach (RtfDocumentContentBase content in document.Contents)
				WriteElement(rtf, content, ref cellRight);
			rtf.Append("}\r\n");
			return rtf.ToString();
		}

		private static void WriteElement(StringBuilder rtf, object element, ref int cellRight) {
			RtfText text = element as RtfText;
			if (text != null) {
				WriteText(rtf, text.Text);
				return;
			}

			RtfTableCellDefinition definition = element as RtfTableCellDefinition;
			if (definition != null) {
				cellRight += definition.WidthInternal;
				WriteWord(rtf, "cellx" + cellRight);
				return;
			}

			Type type = element.GetType();
			bool enclosing = Attribute.IsDefined(type, typeof(EnclosingGroupAttribute));
			if (enclosing)
				rtf.Append('{');

			string tag = GetName(type);
			if (!string.IsNullOrEmpty(tag))
				WriteWord(rtf, tag);

			if (element is RtfTableRow)
				cellRight = 0;

			RtfTableCell cell = element as RtfTableCell;
			if (cell != null) {
				WriteWord(rtf, "intbl");
				if (cell.IsFormattingIncluded && cell.Formatting != null)
					WriteElement(rtf, cell.Formatting, ref cellRight);
			}

			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public)) {
				if (property.GetIndexParameters().Length > 0 || Attribute.IsDefined(property, typeof(RtfNavigationAttribute)))
					continue;

				string name = GetName(property);
				if (name != null) {
					WriteValue(rtf, name, property.GetValue(element, null));
				}
				else if (Attribute.IsDefined(property, typeof(RtfElementAttribute))) {
					object value = property.GetValue(element, null);
					if (value is IEnumerable) {
						foreach (object item in (IEnumerable)value)
							WriteElement(rtf, item, ref cellRight);
					}
					else if (value != null) {
						WriteElement(rtf, value, ref cellRight);
					}
				}
				else if (Attribute.IsDefined(property, typeof(TextDataAttribute))) {
					rtf.Append("\r\n").Append(property.GetValue(element, null));
				}
			}

			RtfControlWordAttribute controlWord = (RtfControlWordAttribute)Attribute.GetCustomAttribute(type, typeof(RtfControlWordAttribute));
			if (controlWord != null) {
				WriteWord(rtf, controlWord.Name);
				rtf.Append("\r\n");
			}

			if (enclosing)
				rtf.Append('}');
		}

		/// <summary>
		/// The control word that a class or member is tagged with, or null.
		/// </summary>
		private static string GetName(MemberInfo member) {
			RtfTagAttribute tag = (RtfTagAttribute)Attribute.GetCustomAttribute(member, typeof(RtfTagAttribute));
			if (tag != null)
				return tag.Name;
			IndexedNameAttribute indexedName = (IndexedNameAttribute)Attribute.GetCustomAttribute(member, typeof(IndexedNameAttribute));
			if (indexedName != null)
				return indexedName.Name;
			RtfTokenAttribute token = (RtfTokenAttribute)Attribute.GetCustomAttribute(member, typeof(RtfTokenAttribute));
			if (token != null)
				return token.Name;
			return null;
		}

		private static void WriteValue(StringBuilder rtf, string name, object value) {
			if (value is Enum) {
				WriteWord(rtf, GetEnumWord((Enum)value));
			}
			else if (value is bool) {
				if ((bool)value)
					WriteWord(rtf, name);
			}
			else if (value != null && name.Length > 0) {
				WriteWord(rtf, name + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		private static string GetEnumWord(Enum value) {
			Type type = value.GetType();
			RtfEnumAttribute rtfEnum = (RtfEnumAttribute)Attribute.GetCustomAttribute(type, typeof(RtfEnumAttribute));
			string name = value.ToString();
			if (rtfEnum.Conversion == RtfEnumConversion.UseFirstChar)
				return rtfEnum.Prefix + char.ToLowerInvariant(name[0]);
			return GetName(type.GetField(name));
		}

		/// <summary>
		/// Writes a control word; a word that ends in a letter or digit is closed by a space.
		/// </summary>
		private static void WriteWord(StringBuilder rtf, string word) {
			rtf.Append('\\').Append(word);
			if (char.IsLetterOrDigit(word[word.Length - 1]))
				rtf.Append(' ');
		}

		private static void WriteText(StringBuilder rtf, string text) {
			foreach (char c in text) {
				switch (c) {
					case '\\':
					case '{':
					case '}':
						rtf.Append('\\').Append(c);
						break;
					case '\r':
						break;
					case '\n':
						WriteWord(rtf, "line");
						break;
					case '\t':
						WriteWord(rtf, "tab");
						break;
					default:
						if (c > 127)
							rtf.Append(@"\u").Append((int)(short)c).Append('?');
						else
							rtf.Append(c);
						break;
				}
			}
		}
	}
}
