using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
	/// <summary>
	/// A PDF file specification holder class.
	/// </summary>
	public class PdfUrlSpecification : PdfFileReferenceSpecification
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfUrlSpecification"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="url">The URL</param>
		public PdfUrlSpecification(PdfDocument document, string url)
			: base(document, url)
		{
			// The file system entry is set before the URL is stored.
			FileSystem = StringTable.DecodeText287();
			Url = url;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfUrlSpecification"/> class.
		/// </summary>
		/// <param name="document">Specify the document.</param>
		/// <param name="dictionary">Specify the dictionary.</param>
		internal PdfUrlSpecification(PdfDocument document, PdfBasicObject dictionary)
			: base(document, dictionary)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the url.
		/// </summary>
		public string Url
		{
			get
			{
				return GetUrl();
			}
			set
			{
				SetUrl(value);
			}
		}
		#endregion
	}
}
