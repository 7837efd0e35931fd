/*
 * Builds color space nodes from PDF names, arrays and indirect references. A name is checked first
 * against the resources' color space table and then against a fixed set of names, which give
 * shared instances, a pattern space or a generic space. An array is classified by its first
 * element, a family name, into CalGray, CalRGB, Lab, indexed, ICC-based, separation, DeviceN or
 * pattern spaces. A result whose object is indirect is registered with the document, so the same
 * reference resolves to the same instance.
 */
namespace PdfObjectFactories
{
	/// <summary>
	/// Creates objects of the "colorSpace" type.
	/// </summary>
	internal class ColorSpaceFactory : PdfTreeNodeFactory
	{
	
		#region Methods

		/// <summary>
		/// Maps a color space name to a shared device color space instance; the pattern name becomes
		/// a pattern color space. Any other name becomes a generic color space.
		/// </summary>
		internal static Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace CreateColorSpace(Vintasoft.Imaging.Pdf.PdfDocument doc, string csName)
		{
			// These three results come from static accessors and are never registered with the
			// document.
			if (csName == PdfNameValues.rxg())
				return Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.ixz();
			if (csName == PdfNameValues.rxh())
				return Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.iya();
			if (csName == PdfNameValues.rxi())
				return Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.iyb();
			if (csName == PdfNameValues.rxf())
				return new PdfPatternColorSpace(doc, new Vintasoft.Imaging.Pdf.BasicTypes.PdfName(csName));
			
			// Any name not matched above becomes a generic color space that wraps the name.
			return new PdfGenericColorSpace(doc, new Vintasoft.Imaging.Pdf.BasicTypes.PdfName(csName));

		}
		/// <summary>
		/// Passes no resources, so a name is never looked up in a resource table on this path.
		/// </summary>
		internal static Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace CreateColorSpace(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj)
		{
			return CreateColorSpace(doc, null, obj);
		}
		internal static Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace CreateColorSpace(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.Tree.PdfResources resources, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj)
		{
			// The lock spans the cache lookup and AddTreeNode, so one reference is turned into a
			// node by one caller at a time.
			lock (doc.SyncRoot)
			{
				if(obj is Vintasoft.Imaging.Pdf.BasicTypes.PdfName)
				{
					string colorSpaceName = ((Vintasoft.Imaging.Pdf.BasicTypes.PdfName)obj).Value;
					// A resource entry with the same name wins over the built-in names, even when
					// the name matches a device space.
					if(resources != null && resources.ColorSpaces != null && resources.ColorSpaces.ContainsKey(colorSpaceName))
						return resources.ColorSpaces[colorSpaceName];
					else
						return CreateColorSpace(doc, colorSpaceName);
				}
			
				Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject basicObj = null;
				Vintasoft.Imaging.Pdf.BasicTypes.PdfArray objAsArray = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfArray;
				if(obj is Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference)
				{
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase treeNode;
					if (doc.TryGetTreeNode((Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference)obj, out treeNode))
						return (Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace)treeNode;
				
					// An indirect object that holds a bare name is handled like a direct name, and
					// that result is not registered under the reference.
					basicObj = doc.GetIndirectObject(obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference).Value;
					if(basicObj is Vintasoft.Imaging.Pdf.BasicTypes.PdfName)
					{
						string colorSpaceName = ((Vintasoft.Imaging.Pdf.BasicTypes.PdfName)basicObj).Value;
						if(resources != null && resources.ColorSpaces != null && resources.ColorSpaces.ContainsKey(colorSpaceName))
							return resources.ColorSpaces[colorSpaceName];
						else
							return CreateColorSpace(doc, colorSpaceName);
					}
					// If the referenced value is not an array, objAsArray becomes null and the
					// generic fallback below is used.
					objAsArray = basicObj as Vintasoft.Imaging.Pdf.BasicTypes.PdfArray;
				}

				Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace res = null;
			
				// Any object that is neither a name nor an array becomes a generic color space.
				if(objAsArray == null)
					res = new PdfGenericColorSpace(doc, obj);
				else if (objAsArray[0] is Vintasoft.Imaging.Pdf.BasicTypes.PdfName)
				{
					string familyName = objAsArray.GetName(0);
					if (familyName == PdfNameValues.rwy())
						res = new PdfCalGrayColorSpace(doc, obj);
					else if (familyName == PdfNameValues.rwz())
						res = new PdfCalRgbColorSpace(doc, obj);
					else if (familyName == PdfNameValues.rxa())
						res = new PdfLabColorSpace(doc, obj);
					else if (familyName == PdfNameValues.rxb())
						res = new PdfIndexedColorSpace(doc, obj);
					else if (familyName == PdfNameValues.rxc())
						res = new Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfIccBasedColorSpace(doc, obj);
					else if (familyName == PdfNameValues.rxd())
						res = new PdfSeparationColorSpace(doc, obj);
					else if (familyName == PdfNameValues.rxe())
						res = new Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfDeviceNColorSpace(doc, obj);
					else if (familyName == PdfNameValues.rxf())
						res = new PdfPatternColorSpace(doc, obj);
					else if (objAsArray.Count == 1)
						res = CreateColorSpace(doc, objAsArray.GetName(0));
				}

				// Covers arrays whose first element is not a name and longer arrays with an
				// unknown family name.
				if (res == null)
					res = new PdfGenericColorSpace(doc, obj);
			
				// Registration depends on the node's IsIndirectObject, not on whether obj was a
				// reference.
				if (res.IsIndirectObject)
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
			// Uses the overload without resources, so nodes created through the factory never
			// consult a resource table.
			return CreateColorSpace(doc, obj);
		}

		#endregion
	}
}
