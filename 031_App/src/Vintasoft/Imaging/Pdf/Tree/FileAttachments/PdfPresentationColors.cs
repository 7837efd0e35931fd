using System.ComponentModel;
using System.Drawing;
using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.FileAttachments
{
	/// <summary>
	/// Colors for a navigator, specify the colors that are used for on-screen display.
	/// </summary>
	public class PdfPresentationColors : PdfTreeNodeBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPresentationColors"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		public PdfPresentationColors(PdfDocument document)
			: base(document, null, "", new PdfDictionary(document))
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPresentationColors"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="dictionary">The dictionary of a node.</param>
		internal PdfPresentationColors(PdfDocument document, PdfBasicObject dictionary)
			: base(document, dictionary)
		{

		}
		#endregion
		
		#region Properties

		/// <summary>
		/// Gets the color used for the navigator background.
		/// </summary>
		[Description("The color used for the navigator background.")]
		public Color Background
		{
			get
			{
				return GetColor(StringTable.DecodeText292());
			}
			set
			{
				SetColor(StringTable.DecodeText292(), value);
			}
		}

		/// <summary>
		/// Gets the color used for the navigator card background.
		/// </summary>
		[Description("The color used for the navigator card background.")]
		public Color CardBackground
		{
			get
			{
				return GetColor(StringTable.DecodeText291());
			}
			set
			{
				SetColor(StringTable.DecodeText291(), value);
			}
		}

		/// <summary>
		/// Gets the color used for the navigator card border.
		/// </summary>
		[Description("The color used for the navigator card border.")]
		public Color CardBorder
		{
			get
			{
				return GetColor(StringTable.DecodeText290());
			}
			set
			{
				SetColor(StringTable.DecodeText290(), value);
			}
		}

		/// <summary>
		/// Gets the color used for the primary text in a navigator, such as file names and links.
		/// </summary>
		[Description("The color used for the primary text in a navigator, such as file names and links.")]
		public Color PrimaryText
		{
			get
			{
				return GetColor(StringTable.DecodeText289());
			}
			set
			{
				SetColor(StringTable.DecodeText289(), value);
			}
		}


		/// <summary>
		/// Gets the color used for other text in a navigator.
		/// </summary>
		[Description("The color used for other text in a navigator.")]
		public Color SecondaryText
		{
			get
			{
				return GetColor(StringTable.DecodeText288());
			}
			set
			{
				SetColor(StringTable.DecodeText288(), value);
			}
		}
		#endregion

		#region Methods

		#region PRIVATE

		/// <summary>
		/// Returns a color of element.
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>Color of element.</returns>
		private Color GetColor(string elementName)
		{
			// A missing key yields Color.Empty instead of a parsed array.
			if(!Get().ContainsKey(elementName))
				return Color.Empty;

			PdfDictionary collectionNav = Get();

			PdfArray colorArray = collectionNav.GetArray(elementName);

			return App.Text.ColorConverter.ToColor(colorArray);
		}

		/// <summary>
		/// Sets the new value of color.
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <param name="color">The new value of color.</param>
		private void SetColor(string elementName, Color color)
		{
			// An empty colour removes the entry, which reads back as Color.Empty through GetColor.
			if (color.IsEmpty)
			{
				Get().Remove(elementName);
				return;
			}

			Get()[elementName] = App.Text.ColorConverter.FromColor(color);
		}
		#endregion
		#endregion
	}
}
