/*
 * Creates font nodes from a font dictionary or from a reference to one, and picks the class from
 * the font's subtype name. Type1 and TrueType fonts are constructed and then passed through
 * PdfSimpleFontWrapper before they are returned. Multiple-master Type1 uses the Type1 class
 * directly, and both CID font types share one class. Fonts built from references are cached in the
 * document, so one reference gives one font instance.
 */
namespace PdfObjectFactories
{
	/// <summary>
	/// Creates objects of the "fonts" type.
	/// </summary>
	internal class FontFactory : PdfTreeNodeFactory
	{
	
		#region Methods
	
		/// <summary>
		/// Create an item from the basic object.
		/// </summary>
		/// <param name="doc">The document that contains an item which must be created.</param>
		/// <param name="obj">The basic object.</param>
		/// <param name="mainNode">The item.</param>
		/// <returns>An item.</returns>
		internal override Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase CreateNode(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj, Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase mainNode)
		{
			return CreateFont(doc, obj);
		}
		internal static Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFont CreateFont(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj)
		{
			lock (doc.SyncRoot)
			{
				Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary dict;
				Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference dictAsRef = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference;
				// A dictionary is used as it is; anything else is treated as a reference and
				// looked up in the node cache first.
				if(obj is Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary)
					dict = (Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary)obj;
				else
				{
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase node;
					// The cached node is returned with as, so a non-font node stored under this
					// reference yields null rather than an exception.
					if (doc.TryGetTreeNode(dictAsRef, out node))
						return node as Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFont;

					dict = doc.GetIndirectObject(dictAsRef).GetValueAsDictionary();
				}
			
				// Only the subtype name is read from dict; every constructor below receives obj
				// itself, whether it is a reference or a dictionary.
				Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType fontType = Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFont.GetFontTypeOfSubtype(dict.GetName(PdfKeys.jva));
			
				Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFont res = null;
				switch (fontType)
				{
					case Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType.MMType1:
						res = new PdfType1Font(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType.Type1:
						res = PdfSimpleFontWrapper.__n83891d7fe85c33e52c8b4e58(new PdfType1Font(doc, obj));
						break;
					case Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType.TrueType:
						res = PdfSimpleFontWrapper.__n83891d7fe85c33e52c8b4e58(new App.Text.TrueTypeFont(doc, obj));
						break;
					case Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType.Type3:
						res = new PdfType3Font(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType.Type0:
						res = new PdfType0Font(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType.CIDFontType0:
					case Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType.CIDFontType2:
						res = new PdfCidFont(doc, obj);
						break;
					// Subtypes outside the listed cases get an unknown-font node instead of null.
					default:
						res = new PdfUnknownFont(doc, obj);
						break;
				}

				if (dictAsRef != null)
					doc.AddTreeNode(res);

				return res;
			}
		}
	
		#endregion
	}
}
