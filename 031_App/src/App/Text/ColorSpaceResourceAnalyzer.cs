using Vintasoft.Imaging.Pdf.Processing;

namespace App.Text
{
	/// <summary>
	/// Verifies that page has color space of specified type.
	/// </summary>
	internal class ColorSpaceResourceAnalyzer : Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer<PdfContentStreamProcessingParams>
	{

		#region Fields
		
		/// <summary>
		/// Name passed to the catalog lookup in Analyze, and also inserted into the analyzer's
		/// description.
		/// </summary>
		string colorSpaceName;

		int keyImageAttributeId;
		
		#endregion



		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorSpaceResourceAnalyzer" /> class.
		/// </summary>
		internal ColorSpaceResourceAnalyzer(string colorSpaceName)
			: base(string.Format(StringTable.Ύω(), colorSpaceName))
		{
			// Stored only after the base constructor has already built the description from the
			// same value.
			this.colorSpaceName = colorSpaceName;
		}

		#endregion



		#region Methods

		#region PUBLIC

		/// <summary>
		/// Analyzes the PDF content stream object for the requirement.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <returns>
		/// 'true' if PDF content stream object requirement is satisfied, otherwise 'false'.
		/// </returns>
		protected override bool Analyze(PdfContentStreamProcessingParams target)
		{
			// get resources of the PDF page or XObject
			Vintasoft.Imaging.Pdf.Tree.PdfResources pdfResources = target.TreeNode.GetResources();
			
			// if PDF page or XObject does not have resources
			if (pdfResources == null)
				// resources are compatible
				return true;

			// get information about the color space from the document catalog
			PdfResourceEntry colorSpaceImageAttributes = PdfResourceLookup.FindOutputIntent(target.TreeNode.Document.Catalog, colorSpaceName);
   
			// if color space is not found
			if (colorSpaceImageAttributes == null)
				// resources are compatible
				return true;
						
			// if color space has no definition
			if (colorSpaceImageAttributes.GetDestOutputProfile() == null)
				// resources are compatible
				return true;

			// The color space type is resolved from the catalog entry's definition. The branches
			// below compare it by reference against shared instances.
			Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace pageColorSpace =
				Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetDeviceColorSpace(colorSpaceImageAttributes.GetDestOutputProfile().GetDataColorSpace());

			// The first two branches check one default color space each. The third branch requires
			// both DefaultRGB and DefaultGray, and each must have a resolvable ICC profile. Any
			// other type returns false. Missing page resources, a missing catalog entry or an
			// entry without a definition all return true earlier.
			if (pageColorSpace == Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetDeviceCmyk())
			{
				// if page does not have DefaultRGB color space
				if (pdfResources.GetDefaultRgbColorSpace() == null)
					// resources are not compatible
					return false;
				else
				{
					// if page has incorrect ICC profile
					if (Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetIccProfile(
						pdfResources.GetDefaultRgbColorSpace()) == null)
						// resources are not compatible
						return false;
				}
			}
			else if (pageColorSpace == Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetDeviceRgb())
			{
				// if page does not have DefaultGray color space
				if (pdfResources.GetDefaultGrayColorSpace() == null)
					// resources are not compatible
					return false;
				else
				{
					// if page has incorrect ICC profile
					if (Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetIccProfile(
						pdfResources.GetDefaultGrayColorSpace()) == null)
						// resources are not compatible
						return false;
				}
			}
			else if (pageColorSpace == Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetDeviceGray())
			{
				// if page does not have DefaultRGB color space
				if (pdfResources.GetDefaultRgbColorSpace() == null)
					// resources are not compatible
					return false;
				else
				{
					// if page has incorrect ICC profile
					if (Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetIccProfile(
						pdfResources.GetDefaultRgbColorSpace()) == null)
						// resources are not compatible
						return false;
				}

				// if page does not have DefaultGray color space
				if (pdfResources.GetDefaultGrayColorSpace() == null)
					// resources are not compatible
					return false;
				else
				{
					// if page has incorrect ICC profile
					if (Vintasoft.Imaging.Pdf.Tree.ColorSpaces.PdfColorSpace.GetIccProfile(
						pdfResources.GetDefaultGrayColorSpace()) == null)
						// resources are not compatible
						return false;
				}
			}
			else // if color space type is not supported
			{
				// PDF content stream operations are not supported for color space
				return false;
			}

			// ICC profiles are OK
			return true;
		}

		#endregion

		#endregion

	}
}
