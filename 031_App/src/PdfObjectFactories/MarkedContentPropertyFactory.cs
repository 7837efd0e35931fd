namespace PdfObjectFactories
{
	/// <summary>
	/// Creates objects of the "markedContentProperty" type.
	/// </summary>
	internal class MarkedContentPropertyFactory : PdfTreeNodeFactory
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
			Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference indirectRef = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference;
		
			if(indirectRef != null)
			{
				// The lookup and the registration happen under one lock, so two threads resolving
				// the same reference cannot both build and register a node for it.
				lock (doc.SyncRoot)
				{
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase node;
					if (doc.TryGetTreeNode(indirectRef, out node))
						return node;
					else
					{
						// The called method also checks the cache and registers the result, so the
						// registration after it repeats that step for the same node.
						Vintasoft.Imaging.Pdf.Tree.PdfMarkedContentProperty prop = CreateMarkedContentProperty(doc, obj);
						doc.AddTreeNode(prop);
						return prop;
					}
				}
			}
			else
				return CreateMarkedContentProperty(doc, obj);
		}
	
		/// <summary>
		/// Create marked content property from the basic object.
		/// </summary>
		/// <param name="doc">The document that contains a marked content property which must be created.</param>
		/// <param name="obj">The basic object.</param>
		/// <returns>A marked content property.</returns>
		internal static Vintasoft.Imaging.Pdf.Tree.PdfMarkedContentProperty CreateMarkedContentProperty(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj)
		{
			lock (doc.SyncRoot)
			{
				Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary dict;
				Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference indirectRef = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference;
				// A direct dictionary is read as it stands; only an indirect reference goes
				// through the cache and is resolved to its dictionary.
				if (obj is Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary)
					dict = (Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary)obj;
				else
				{
					// Anything that is neither a dictionary nor a reference yields null.
					if (indirectRef == null)
						return null;
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase node;
					if (doc.TryGetTreeNode(indirectRef, out node))
						return (Vintasoft.Imaging.Pdf.Tree.PdfMarkedContentProperty)node;

					dict = doc.GetIndirectObject(indirectRef).GetValueAsDictionary();
				}
			
				Vintasoft.Imaging.Pdf.Tree.PdfMarkedContentProperty res = null;
			
				if (dict.ContainsKey(PdfKeys.jry))
				{
					string propertyType = (string)dict.GetName(PdfKeys.jry);
					// This type is handed to the optional content group factory and returned
					// straight away, so it is not registered here.
					if (propertyType == PdfNameValues.rxm())
						return PdfOptionalContentGroupFactory.pie(doc, obj);
					else if (propertyType == PdfNameValues.riu())
						res = new Vintasoft.Imaging.Pdf.Tree.PdfOptionalContentMembership(doc, obj);
				}

				if (res == null)
					res = new Vintasoft.Imaging.Pdf.Tree.PdfMarkedContentProperty(doc, obj);

				// Only objects reached through a reference are registered, because a direct object
				// has no reference to key a cache entry on.
				if(indirectRef != null)
					doc.AddTreeNode(res);

				return res;
			}
		}
	
		#endregion
	}
}
