/*
 * Creates interactive form field nodes of the most specific type that the field dictionary
 * supports. CreateNode caches fields built from references, using the table named by the form
 * field node table key. CreateField resolves the dictionary and reads the field type through a
 * base field instance. It then builds a button, text, barcode, choice or signature subtype from
 * the same object. When full-name search is enabled, a string object is looked up among the form's
 * existing fields instead of producing a new node.
 */
namespace PdfObjectFactories
{
	/// <summary>
	/// Creates objects of the "interactiveFormField" type.
	/// </summary>
	internal class FormFieldFactory : PdfTreeNodeFactory
	{
		/// <summary>
		/// Consulted only for direct objects, because references are always resolved to their
		/// dictionary.
		/// </summary>
		private bool useSearchByFullName;

		private int data;

		internal int Data
		{
			get { return data; }
			set { data = value; }
		}
	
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
			// Only references use the lock and the node cache; direct objects go straight to
			// CreateField each time.
			Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference indirectRef = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference;
			if(indirectRef != null)
			{
				lock (doc.SyncRoot)
				{
					Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase node;
					// The lookup uses the table named by PdfInteractiveFormField.NodeTableKey
					// rather than the plain reference lookup that the other factories use.
					if (doc.TryGetTreeNode(Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormField.NodeTableKey, indirectRef, out node))
						return node;
					else
					{
						Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormField field = CreateField(doc, obj, useSearchByFullName);
						// A reference that does not yield a dictionary returns null without being
						// cached, so it is resolved again on the next call.
						if (field != null)
							doc.AddTreeNode(field);
						return field;
					}
				}
			}
			else
				return CreateField(doc, obj, useSearchByFullName);
		}
	
		private Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormField CreateField(Vintasoft.Imaging.Pdf.PdfDocument doc, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject obj, bool useSearchByFullNameMethod)
		{
			Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary fieldDict = null;
			if (obj is Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference)
			{
				Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectObject indirectObject = doc.GetIndirectObject(obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectReference);
				if (indirectObject != null)
					fieldDict = indirectObject.GetValueAsDictionary();
			}
			else
			{
				// With search on, the string is taken as a field's full name, and the matching
				// existing field from the document's form is returned.
				if (useSearchByFullNameMethod && obj is Vintasoft.Imaging.Pdf.BasicTypes.PdfString)
					return doc.InteractiveForm.FindField(((Vintasoft.Imaging.Pdf.BasicTypes.PdfString)obj).ValueAsTextString);
				fieldDict = obj as Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary;
			}
		
			if (fieldDict == null)
				return null;

			// This base instance only supplies the field type. It is itself returned when the type
			// matches none of the four known kinds.
			Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormField baseField = new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormField(doc, obj);
			string fieldType = baseField.GetFieldType();
			if (fieldType == PdfNameValues.rts())
			{
				Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormButtonField button = new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormButtonField(doc, obj);
				// Push button is tested before radio button, and any other button becomes a check
				// box. Terminal fields map to the single-button class and non-terminal fields to
				// the group class; for example, a non-terminal radio field yields a radio button
				// group.
				if (button.IsPushButton())
					return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormPushButtonField(doc, obj);
				else if (button.IsRadioButton())
				{
					if (button.IsTerminalField)
						return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormRadioButtonField(doc, obj);
					else
						return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormRadioButtonGroupField(doc, obj);
				}
				else
				{
					if (button.IsTerminalField)
						return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormCheckBoxField(doc, obj);
					else
						return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormCheckBoxGroupField(doc, obj);
				}
			}
			else if (fieldType == PdfNameValues.rwr())
			{
				Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormTextField textField = new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormTextField(doc, obj);
				// A text field becomes a barcode field only when it is terminal and its annotation
				// carries paper metadata. The symbology then picks one of the two barcode classes;
				// otherwise the probe text field itself is returned.
				if (textField.IsTerminalField && textField.Annotation.PaperMetaData != null)
				{
					if (textField.GetBarcodeSymbology() == Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormVintasoftBarcodeField.nds)
						return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormVintasoftBarcodeField(doc, obj);
					else
						return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormBarcodeField(doc, obj);
				}
				else
					return textField;
			}
			else if (fieldType == PdfNameValues.rtw())
			{
				// A choice field becomes a combo box when IsComboBox reports true, and a list box
				// otherwise.
				Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormChoiceField choiceField = new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormChoiceField(doc, obj);
				if (choiceField.IsComboBox())
					return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormComboBoxField(doc, obj);
				else
					return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormListBoxField(doc, obj);
			}
			else if (fieldType == PdfNameValues.rws())
				return new Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfInteractiveFormSignatureField(doc, obj);
			else
				return baseField;
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="FormFieldFactory"/> class.
		/// </summary>
		/// <param name="useSearchByFullNameMethod">
		/// <b>true</b> - search in fields tree by full name;
		/// <b>false</b> - not search, when the field is "child" of another field
		/// </param>
		internal FormFieldFactory(bool useSearchByFullNameMethod)
		{
			// Set once here and never reassigned in this class, so every field the factory creates
			// follows the same search rule.
			this.useSearchByFullName = useSearchByFullNameMethod;
		}
		#endregion
	}
}
