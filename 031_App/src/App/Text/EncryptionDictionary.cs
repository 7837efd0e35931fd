/*
 * Wraps a PDF dictionary and converts one name entry, whose key and four accepted values come from
 * StringTable, to and from a SecurityRevision. Reading parses the name lazily and caches the
 * result in a field, while writing updates both the field and the dictionary.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
	internal class EncryptionDictionary : PdfTreeNodeBase
	{
		/// <summary>
		/// Cached kind. It stays Unknown until it is parsed or set, and GetNodeKind reads the
		/// dictionary only while it is Unknown.
		/// </summary>
		private SecurityRevision nodeKind;

		internal EncryptionDictionary(PdfDocument document, PdfBasicObject baseObject) : base(document, baseObject)
		{
		}

		/// <summary>
		/// Creates a new dictionary for the document and writes the kind into it at once.
		/// </summary>
		internal EncryptionDictionary(PdfDocument document, SecurityRevision kind) : base(document, new PdfDictionary(document))
		{
			SetNodeKind(kind);
		}

		/// <summary>
		/// Gets the method of the crypt filter (the kind read by <see cref="GetNodeKind"/>).
		/// </summary>
		internal SecurityRevision Method
		{
			get { return GetNodeKind(); }
		}

		internal SecurityRevision GetNodeKind()
		{
			// Once a kind is cached, later changes to the dictionary entry are not read again. A
			// missing key or an unmatched name leaves the kind Unknown, so the lookup repeats on
			// the next call.
			if (nodeKind == SecurityRevision.Unknown && base.GetDictionary().ContainsKey(StringTable.DecodeText316()))
			{
				string text = base.GetDictionary().GetNameValue(StringTable.DecodeText316());
				if (text != null)
				{
					if (text == StringTable.DecodeText312())
					{
						nodeKind = SecurityRevision.Revision1;
					}
					else if (text == StringTable.DecodeText313())
					{
						nodeKind = SecurityRevision.Revision2;
					}
					else if (text == StringTable.DecodeText314())
					{
						nodeKind = SecurityRevision.Revision3;
					}
					else if (text == StringTable.DecodeText315())
					{
						nodeKind = SecurityRevision.Revision4;
					}
				}
			}
			return nodeKind;
		}

		internal void SetNodeKind(SecurityRevision kind)
		{
			// The cache is set before the write, so a following GetNodeKind returns this kind
			// without parsing.
			nodeKind = kind;
			string text = string.Empty;
			switch (kind)
			{
			case SecurityRevision.Revision1:
				text = StringTable.DecodeText312();
				break;
			case SecurityRevision.Revision2:
				text = StringTable.DecodeText313();
				break;
			case SecurityRevision.Revision3:
				text = StringTable.DecodeText314();
				break;
			case SecurityRevision.Revision4:
				text = StringTable.DecodeText315();
				break;
			}
			base.GetDictionary().SetNameValue(StringTable.DecodeText316(), text);
		}
	}
}
