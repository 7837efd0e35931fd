/*
 * Turns a PDF action, given as an indirect reference or a dictionary, into a typed action node. A
 * name read from the dictionary selects one of nine action classes, and the base action class
 * covers any other type. Nodes built from references are registered with the document, so later
 * requests for the same reference reuse them.
 */
namespace PdfObjectFactories
{
	/// <summary>
	/// Creates objects of the "actions" type.
	/// </summary>
	internal class ActionFactory : PdfTreeNodeFactory
	{
	
		#region Methods

		/// <summary>
		/// A reference is looked up in the document's node cache first, and its dictionary is
		/// loaded only on a miss. Each constructor below receives the original obj, which is the
		/// reference itself when one was passed, not the resolved dictionary.
		/// </summary>
		internal static Vintasoft.Imaging.Pdf.Tree.PdfAction CreateAction(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj, Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase mainNode)
		{
			// The lock spans the cache lookup and AddTreeNode, so a reference is built and
			// registered by one caller at a time.
			lock (doc.SyncRoot)
			{
				Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary dict;
			
				Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference indirectRef = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference;
				if(indirectRef != null)
				{
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase node;
					if (doc.TryGetTreeNode(indirectRef, out node))
						return (Vintasoft.Imaging.Pdf.Tree.PdfAction)node;
					else
						dict = Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectObject.GetByReference(indirectRef).GetValueAsDictionary();
				}
				else
					dict = (Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary)obj;
			
				// When no dictionary was obtained, null is returned and nothing is registered.
				if (dict == null)
					return null;
			
				Vintasoft.Imaging.Pdf.Tree.PdfAction res;
			
				switch (PdfActionTypeParser.Parse(dict.GetName(PdfKeys.jlr)))
				{
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.GoTo:
						res = new Vintasoft.Imaging.Pdf.Tree.PdfGotoAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.Launch:
						res = new Vintasoft.Imaging.Pdf.Tree.PdfLaunchAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.URI:
						res = new Vintasoft.Imaging.Pdf.Tree.PdfUriAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.SubmitForm:
						res = new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfSubmitFormAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.ResetForm:
						res = new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfResetFormAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.ImportData:
						res = new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormImportDataAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.JavaScript:
						res = new Vintasoft.Imaging.Pdf.Tree.PdfJavaScriptAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.Hide:
						res = new Vintasoft.Imaging.Pdf.Tree.PdfAnnotationHideAction(doc, obj);
						break;
					case Vintasoft.Imaging.Pdf.Tree.PdfActionType.Named:
						res = new Vintasoft.Imaging.Pdf.Tree.PdfNamedAction(doc, obj);
						break;
					// Any type outside the nine listed cases still yields a base action rather
					// than null.
					default:
						res = new Vintasoft.Imaging.Pdf.Tree.PdfAction(doc, obj);
						break;
				}
			
				// Only reference-backed nodes are cached, so a direct dictionary produces a fresh
				// node on every call.
				if(indirectRef != null)
					doc.AddTreeNode(res);
				return res;
			}
		}

		/// <summary>
		/// Create an item from the basic object.
		/// </summary>
		/// <param name="doc">The document that contains an item which must be created.</param>
		/// <param name="obj">The basic object.</param>
		/// <param name="mainNode">The item.</param>
		/// <returns>An item.</returns>
		internal override Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase CreateNode(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj, Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase mainNode)
		{
			return CreateAction(doc, obj, mainNode);
		}

		/// <summary>
		/// Reads the value stored under key in dict and builds the action in dict's own document,
		/// passing no main node.
		/// </summary>
		internal static Vintasoft.Imaging.Pdf.Tree.PdfAction CreateAction(Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary dict, string key)
		{
			return CreateAction(dict.Document, dict[key], null);
		}
	
		#endregion
	}
}
