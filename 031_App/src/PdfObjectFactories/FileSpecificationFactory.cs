/*
 * Builds file specification nodes and chooses among a URL specification, an embedded-file
 * specification and a plain file reference specification. A plain specification is built first to
 * read its file system name and embedded check. It is then replaced by the matching subtype, built
 * from the same object. A second entry point always produces an embedded specification. Nodes
 * built from references are registered with the document, so repeated requests reuse them.
 */
namespace PdfObjectFactories
{
	/// <summary>
	/// Creates objects of the "fileSpecification" type.
	/// </summary>
	internal class FileSpecificationFactory : PdfTreeNodeFactory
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
			return CreateFileSpecification(doc, obj);
		}

		internal static Vintasoft.Imaging.Pdf.Tree.PdfFileReferenceSpecification CreateFileSpecification(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj)
		{
			lock (doc.SyncRoot)
			{
				Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference indirectRef = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference;
				if (indirectRef != null)
				{
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase node;
					// A cached node is cast to the plain specification type, which both subtypes
					// are assignable to, as the assignments below show.
					if (doc.TryGetTreeNode(indirectRef, out node))
						return (Vintasoft.Imaging.Pdf.Tree.PdfFileReferenceSpecification)node;
				}

				// This probe instance is returned only when neither test matches. The file system
				// test takes precedence over the embedded test.
				Vintasoft.Imaging.Pdf.Tree.PdfFileReferenceSpecification fileSpecif = new Vintasoft.Imaging.Pdf.Tree.PdfFileReferenceSpecification(doc, obj);
				if (fileSpecif.FileSystem == PdfNameValues.rlk())
					fileSpecif = new Vintasoft.Imaging.Pdf.Tree.PdfUrlSpecification(doc, obj);
				else if (fileSpecif.kpe())
					fileSpecif = new Vintasoft.Imaging.Pdf.Tree.PdfEmbeddedFileSpecification(doc, obj);

				if (indirectRef != null)
					doc.AddTreeNode(fileSpecif);

				return fileSpecif;
			}
		}

		internal static Vintasoft.Imaging.Pdf.Tree.PdfEmbeddedFileSpecification CreateEmbeddedFileSpecification(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj)
		{
			lock (doc.SyncRoot)
			{
				Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference indirectRef = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference;
				if (indirectRef != null)
				{
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase node;
					// A cached node of another specification type is not reused; a new embedded
					// specification is built over the same object instead.
					if (doc.TryGetTreeNode(indirectRef, out node) && node is Vintasoft.Imaging.Pdf.Tree.PdfEmbeddedFileSpecification)
						return (Vintasoft.Imaging.Pdf.Tree.PdfEmbeddedFileSpecification)node;
				}

				Vintasoft.Imaging.Pdf.Tree.PdfEmbeddedFileSpecification fileSpecif = new Vintasoft.Imaging.Pdf.Tree.PdfEmbeddedFileSpecification(doc, obj);

				if (indirectRef != null)
					doc.AddTreeNode(fileSpecif);

				return fileSpecif;
			}
		}
	
		#endregion
	}
}
