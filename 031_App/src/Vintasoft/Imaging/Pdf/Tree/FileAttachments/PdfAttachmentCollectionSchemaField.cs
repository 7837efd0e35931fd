using System;
using System.Diagnostics.CodeAnalysis;
using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.FileAttachments
{
	/// <summary>
	/// Schema field dictionary, specifies the datatype and other characteristics of a field in a PDF collection.
	/// </summary>
	public partial class PdfAttachmentCollectionSchemaField : PdfTreeNodeBase
	{ 
		
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAttachmentCollectionSchemaField"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="displayedName">The displayed name.</param>
		/// <param name="dataType">The data type.</param>
		public PdfAttachmentCollectionSchemaField(PdfDocument document, string displayedName, AttachmentCollectionSchemaFieldDataType dataType)
			: base(document, null, "", new PdfDictionary(document))
		{
			// Undefined has no data-type name, so it is rejected before anything is written.
			if (dataType == AttachmentCollectionSchemaFieldDataType.Undefined)
				throw new ArgumentOutOfRangeException();

			// The data type is written before the name, while the dictionary is still new.
			SetDataType(dataType);
			DisplayedName = displayedName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAttachmentCollectionSchemaField"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="dictionary">The dictionary of a node.</param>
		internal PdfAttachmentCollectionSchemaField(PdfDocument document, PdfBasicObject dictionary)
			: base(document, dictionary)
		{
		}
		#endregion

		#region Fields

		static readonly string displayedNameKey = StringTable.DecodeDisplayedNameKey();
		static readonly string orderKey = StringTable.DecodeOrderKey();
		static readonly string visibleKey = StringTable.DecodeVisibleKey();
		static readonly string editableKey = StringTable.DecodeEditableKey();
		#endregion

		#region Properties

		/// <summary>
		/// Gets the type of data that is stored in the field.
		/// </summary>
		[System.ComponentModel.Description("The type of data that is stored in the field.")]
		public AttachmentCollectionSchemaFieldDataType DataType
		{
			get
			{
				return DestinationTypeNames.FromPdfName(GetPdfDataType());
			}
		}

		/// <summary>
		/// Gets or sets a textual field name that is displayed to the user by the PDF viewer application.
		/// </summary>
		/// <value>The textual field name that is displayed to the user by the PDF viewer application.</value>
		/// <returns>Returns the textual field name that is displayed to the user by the PDF viewer application.</returns>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("The textual field name that is displayed to the user by the PDF viewer application.")]
		public string DisplayedName
		{
			get
			{
				return Get().GetString(displayedNameKey);
			}
			set
			{
				Get().SetString(displayedNameKey, value);
			}
		}

		/// <summary>
		/// Gets or sets a value representing the relative order of the field name in the user interface.
		/// </summary>
		/// <value>A value representing the relative order of the field name in the user interface.</value>
		/// <returns>Returns a value representing the relative order of the field name in the user interface.</returns>
		[System.ComponentModel.Description("The relative order of the field name in the user interface.")]
		[System.ComponentModel.DefaultValue(0)]
		public int Order
		{
			get
			{
				return Get().GetInteger(orderKey);
			}
			set
			{
				Get().SetInteger(orderKey, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column is visible to the user in the document list.
		/// </summary>
		/// <value>True, if the column is visible to the user; otherwise, false.</value>
		/// <returns>Returns true, if the column is visible to the user; otherwise, false.</returns>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("The initial visibility of the field in the user interface.")]
		public bool IsVisible
		{
			get
			{
				// A missing entry counts as visible (true).
				return !Get().ContainsKey(visibleKey) || Get().GetBoolean(visibleKey);
			}
			set
			{
				Get().SetBoolean(visibleKey, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can edit this field's value.
		/// </summary>
		/// <value>True, if the user can edit this field's value; otherwise, false.</value>
		/// <returns>Returns true, if the user can edit this field's value; otherwise, false.</returns>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Indicates whether the PDF viewer application should provide support for editing the field value.")]
		public bool IsSupportsEditing
		{
			get
			{
				// A missing entry counts as not editable (false).
				return Get().ContainsKey(editableKey) && Get().GetBoolean(editableKey);
			}
			set
			{
				Get().SetBoolean(editableKey, value);
			}
		}
		#endregion

		#region Methods

		#region PRIVATE

		/// <summary>
		/// Sets the type of the data stored by this field.
		/// </summary>
		/// <param name="type">The data type.</param>
		private void SetDataType(AttachmentCollectionSchemaFieldDataType type)
		{
			Get().SetName(PdfNameConstants.CachedPdfString317, DestinationTypeNames.ToPdfName(type));
		}
 
		#endregion
		#endregion
	}
}
