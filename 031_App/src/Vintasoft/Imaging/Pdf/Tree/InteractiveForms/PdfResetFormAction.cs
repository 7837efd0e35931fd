using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
	/// <summary>
	/// Represents a form "Reset" action.
	/// </summary>
	/// <seealso cref="PdfInteractiveFormSubmitAction"/>
	public class PdfResetFormAction : PdfInteractiveFormAction
	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PdfResetFormAction class.
		/// </summary>
		/// <param name="document">Document, whose catalog must contain this action.</param>
		public PdfResetFormAction(PdfDocument document)
			: base(document, PdfActionType.ResetForm)
		{
		}
		/// <summary>
		/// Initializes a new instance of the PdfResetFormAction class.
		/// </summary>
		/// <param name="document">Document, whose catalog must contain this action.</param>
		/// <param name="fields">Enumeration of resetted fields.</param>
		public PdfResetFormAction(PdfDocument document, IEnumerable<PdfInteractiveFormField> fields)
			: this(document)
		{
			// set a list of resetted fields
			this.Fields = new PdfInteractiveFormFieldList(document);
            Fields.AddRange(fields);
		}
		/// <summary>
		/// Initializes a new instance of the PdfResetFormAction class.
		/// </summary>
		/// <param name="document">Document, whose catalog must contain this action.</param>
		/// <param name="actionDictionary">PDF action dictionary.</param>
		internal PdfResetFormAction(PdfDocument document, PdfBasicObject actionDictionary)
			: base(document, actionDictionary)
		{
		}
		#endregion


		#region Methods

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <returns>
		/// <b>True</b> if the action is executed;
		/// <b>false</b> if the action cannot be executed because of errors.
		/// </returns>
		public override bool Execute()
		{
			// Every field the action lists is reset to its default value, in the order the list
			// returns them.
			PdfInteractiveFormField[] fields = GetActionFields();
			foreach (PdfInteractiveFormField field in fields)
				field.ResetValue(true);
			// Always reports success; a reset never makes this return false.
			return true;
		}
		#endregion
	}
}
