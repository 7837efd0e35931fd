using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Data codec, which imports and exports XFDF (XML Forms Data Format) format.
    /// </summary>
    public class PdfInteractiveFormDataXfdfCodec : PdfInteractiveFormDataCodec
    {
        #region Constants

        const bool DefaultUseSinglePdfFilePath = true;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfInteractiveFormDataXfdfCodec"/> class.
        /// </summary>
        public PdfInteractiveFormDataXfdfCodec()
        {
        }

        #endregion

        #region Properties

        string pdfFilePath;
        /// <summary>
        /// Gets or sets the name of PDF file for exporting to XFDF format.
        /// </summary>
        public string PdfFilePath
        {
            get
            {
                return pdfFilePath;
            }
            set
            {
                pdfFilePath = value;
            }
        }

        bool exportFieldsWithoutValue = false;
        /// <summary>
        /// Gets or sets a value indicating whether need export
        /// the interactive-form-fields without a value (value is empty, <c>null</c>, 
        /// the selected item is absent, etc).
        /// </summary>
        public bool ExportFieldsWithoutValue
        {
            get
            {
                return exportFieldsWithoutValue;
            }
            set
            {
                exportFieldsWithoutValue = value;
            }
        }

        #endregion

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Imports the data form from specified stream to interactive form.
        /// </summary>
        /// <param name="interactiveForm">The document interactive form.</param>
        /// <param name="stream">The stream with form data.</param>
        public override void Import(PdfDocumentInteractiveForm interactiveForm, Stream stream)
        {
            if (interactiveForm == null)
                throw new ArgumentNullException("interactiveForm");
            if (stream == null)
                throw new ArgumentNullException("stream");

            XmlReaderSettings settings = new XmlReaderSettings();
            // The caller owns the stream, so it stays open after the reader is disposed.
            settings.CloseInput = false;
            settings.IgnoreWhitespace = true;
            using (XmlReader xmlReader = XmlReader.Create(stream, settings))
            {
                // Every "xfdf" element found anywhere in the stream is applied in document order.
                // Later values overwrite earlier ones.
                while (xmlReader.Read())
                {
                    // if node is opening tag and it contains form data in stream
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "xfdf")
                        Parse(xmlReader, interactiveForm);
                }
            }
        }

        /// <summary>
        /// Exports the data form from specified interactive form to stream.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="fields">The interactive form fields that must be exported.</param>
        /// <param name="stream">The stream.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <c>document</c> is null.
        /// or
        /// <c>stream</c> is null.
        /// </exception>
        public override void Export(PdfDocument document, IEnumerable<PdfInteractiveFormField> fields, Stream stream)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            PdfDocumentInteractiveForm interactiveForm = document.InteractiveForm;

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.IndentChars = "    ";
            // The caller owns the stream, so disposing the writer flushes the output but does not
            // close the stream.
            settings.CloseOutput = false;

            using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
            {
                // The stream is passed on so the reference to the source document can be made
                // relative to the output file's location.
                Export(interactiveForm, fields, xmlWriter, stream);
            }
        }

        /// <summary>
        /// Exports the data form from specified interactive form fields to stream.
        /// </summary>
        /// <param name="interactiveForm">The document interactive form.</param>
        /// <param name="writer">Writer, which writes data form to stream.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <c>interactiveForm</c> is null.
        /// or
        /// <c>writer</c> is null.
        /// </exception>
        public void Export(PdfDocumentInteractiveForm interactiveForm, XmlWriter writer)
        {
            if (interactiveForm == null)
                throw new ArgumentNullException("interactiveForm");
            if (writer == null)
                throw new ArgumentNullException("writer");

            // No stream is known here, so the source reference is derived from the writer's base
            // stream, if one can be found. Null fields means every field is considered.
            Export(interactiveForm, null, writer, null);
        }

        /// <summary>
        /// Exports the data form from specified document fields to stream.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="fieldsToExport">The fields to export.</param>
        /// <param name="writer">Writer, which writes data form to stream.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <c>document</c> is null.
        /// or
        /// <c>writer</c> is null.
        /// </exception>
        public void Export(PdfDocument document, IEnumerable<PdfInteractiveFormField> fieldsToExport, XmlWriter writer)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (writer == null)
                throw new ArgumentNullException("writer");

            PdfDocumentInteractiveForm interactiveForm = document.InteractiveForm;
            // Null fieldsToExport means every field is considered. Null items inside the sequence
            // are ignored.
            Export(interactiveForm, fieldsToExport, writer, null);
        }

        #endregion


        #region PRIVATE

        #region Parse

        /// <summary>
        /// Parses PDF document interactive form form data from the XML node.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="interactiveForm">The document interactive form.</param>
        private void Parse(XmlReader reader, PdfDocumentInteractiveForm interactiveForm)
        {
            // An empty element has no end tag, so reading past it is enough. Calling
            // ReadEndElement here would fail.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();
            // The loop runs until the closing "xfdf" tag. Every branch must move the reader
            // forward, or the loop never ends.
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != "xfdf")
            {
                switch (reader.NodeType)
                {
                    // if node is opening tag
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            // if tag is declaration - informs application about content
                            case "f":
                                // Reading the "f" element replaces PdfFilePath with its href. A
                                // later export then writes that same reference.
                                ParseDeclaration(reader);
                                break;
                            // if tag is form fields
                            case "fields":
                                ParseFields(reader, interactiveForm);
                                break;
                            // ignore nodes which are not supported
                            default:
                                ParseUnknownNode(reader);
                                break;
                        }
                        break;
                    // ignore whitespace node
                    case XmlNodeType.SignificantWhitespace:
                        reader.Read();
                        break;
                    default:
                        // Node types other than elements and whitespace, such as text or comments,
                        // stop the import with an exception. Insignificant whitespace is already
                        // dropped by the reader settings.
                        throw new NotImplementedException();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Parses the node with unknown tag name.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        private void ParseUnknownNode(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // get name of tag
            string tagName = reader.Name;
            // remember element depth
            int tagDepth = reader.Depth;

            // Matching on both name and depth keeps a nested element with the same tag name from
            // ending the skip early.
            while (reader.NodeType != XmlNodeType.EndElement || (reader.Name != tagName || reader.Depth != tagDepth))
            {
                reader.Read();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Parses the source PDF file name.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        private void ParseDeclaration(XmlReader reader)
        {
            // parse PDF file path
            pdfFilePath = reader.GetAttribute("href");
            // parse value of the node
            ParseUnknownNode(reader);

        }

        /// <summary>
        /// Parses the form fields.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="interactiveForm">The document interactive form.</param>
        private void ParseFields(XmlReader reader, PdfDocumentInteractiveForm interactiveForm)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != "fields")
            {
                switch (reader.NodeType)
                {
                    // if node is opening tag
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            // if tag is form field
                            case "field":
                                ParseField(reader, interactiveForm, null);
                                break;
                            // ignore nodes which are not supported
                            default:
                                ParseUnknownNode(reader);
                                break;
                        }
                        break;
                    // ignore whitespace node
                    case XmlNodeType.SignificantWhitespace:
                        reader.Read();
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Parses the form fields.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="interactiveForm">The document interactive form.</param>
        /// <param name="parentField">The parent field.</param>
        private void ParseField(XmlReader reader, PdfDocumentInteractiveForm interactiveForm, PdfInteractiveFormField parentField)
        {
            // A field without a name cannot be located, so it is skipped together with its whole
            // subtree, including any named kids.
            string partialFieldName = reader.GetAttribute("name");
            if (string.IsNullOrEmpty(partialFieldName))
            {
                ParseUnknownNode(reader);
                return;
            }

            string fieldName;
            // if field is top-level
            if (parentField == null)
                fieldName = partialFieldName;
            // if field is child
            else
                fieldName = string.Format("{0}.{1}", parentField.FullyQualifiedName, partialFieldName);
            // find field in interactive form
            PdfInteractiveFormField field = interactiveForm.FindField(fieldName);
            if (field != null)
            {
                List<string> fieldValue = null;
                if (reader.IsEmptyElement)
                    reader.Read();
                else
                {
                    int tagDepth = reader.Depth;

                    reader.Read();
                    // The depth check stops only at this field's own end tag. End tags of nested
                    // "field" elements have a greater depth and are handled by the recursive call.
                    while (reader.NodeType != XmlNodeType.EndElement || (reader.Name != "field" || reader.Depth != tagDepth))
                    {
                        switch (reader.NodeType)
                        {
                            // if node is opening tag
                            case XmlNodeType.Element:
                                switch (reader.Name)
                                {
                                    // if tag is form field
                                    case "field":
                                        ParseField(reader, interactiveForm, field);
                                        break;
                                    case "value":
                                        if (fieldValue == null)
                                            fieldValue = new List<string>();

                                        string value;
                                        if (reader.IsEmptyElement)
                                        {
                                            // An empty "value" element still counts as a value: an
                                            // empty string. It clears a text field instead of
                                            // leaving it unchanged.
                                            fieldValue.Add(string.Empty);
                                            reader.Read();
                                        }
                                        else
                                        {
                                            value = reader.ReadString();

                                            fieldValue.Add(value);

                                            // ReadString leaves the reader on the value's end tag,
                                            // which is consumed here.
                                            reader.ReadEndElement();
                                        }
                                        break;
                                    // ignore nodes which are not supported
                                    default:
                                        ParseUnknownNode(reader);
                                        break;
                                }
                                break;
                            // ignore whitespace node
                            case XmlNodeType.SignificantWhitespace:
                                reader.Read();
                                break;
                            default:
                                throw new NotImplementedException();
                        }
                    }
                    reader.ReadEndElement();
                }

                // A field with no "value" children is left unchanged, although its nested fields
                // have already been applied.
                if (fieldValue != null)
                    SetFieldValue(field, fieldValue);
            }
            else
            {
                // Fields that are not in the document are skipped with their whole subtree, so
                // their kids are never looked up.
                ParseUnknownNode(reader);
            }
        }

        /// <summary>
        /// Sets the field value using the specified field and values.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="fieldValue">The field value.</param>
        private void SetFieldValue(PdfInteractiveFormField field, List<string> fieldValue)
        {
            if (field is PdfInteractiveFormTextField)
            {
                string newValue;
                // SetFieldValue is called only after at least one value was collected, so in
                // practice the first value is taken. Extra values are ignored for every field kind
                // except list boxes.
                if (fieldValue.Count >= 1)
                {
                    newValue = fieldValue[0];
                }
                else
                    newValue = "";
                PdfInteractiveFormTextField field2 = (PdfInteractiveFormTextField)field;
                string oldValue = field2.TextValue;

                // Handlers of the changing event may cancel the change or replace NewValue. The
                // value actually assigned is the one left in the event args, and it must stay a
                // string here.
                PropertyChangingEventArgs<object> eventArgs = new PropertyChangingEventArgs<object>(oldValue, newValue);
                if (OnFieldValueChanging(field, eventArgs))
                {
                    field2.TextValue = (string)eventArgs.NewValue;
                    // The changed event is raised only when the change was accepted, and it
                    // carries the possibly replaced value.
                    OnFieldValueChanged(field, new PropertyChangedEventArgs<object>(eventArgs));
                }
            }
            else if (field is PdfInteractiveFormSwitchableButtonField)
            {
                if (fieldValue.Count >= 1)
                {
                    string newValue = fieldValue[0];
                    // "Off" is the unchecked state. It is stored as null so the button has no
                    // on-state.
                    if (newValue == "Off")
                        newValue = null;
                    PdfInteractiveFormSwitchableButtonField field2 = (PdfInteractiveFormSwitchableButtonField)field;
                    string oldValue = field2.Value;

                    PropertyChangingEventArgs<object> eventArgs = new PropertyChangingEventArgs<object>(oldValue, newValue);
                    if (OnFieldValueChanging(field, eventArgs))
                    {
                        field2.Value = (string)eventArgs.NewValue;
                        OnFieldValueChanged(field, new PropertyChangedEventArgs<object>(eventArgs));
                    }
                }
            }
            else if (field is PdfInteractiveFormSwitchableButtonGroupField)
            {
                if (fieldValue.Count >= 1)
                {
                    string newValue = fieldValue[0];
                    if (newValue == "Off")
                        newValue = null;
                    PdfInteractiveFormSwitchableButtonGroupField field2 = (PdfInteractiveFormSwitchableButtonGroupField)field;
                    string oldValue = field2.CheckedAppearanceStateName;

                    PropertyChangingEventArgs<object> eventArgs = new PropertyChangingEventArgs<object>(oldValue, newValue);
                    if (OnFieldValueChanging(field, eventArgs))
                    {
                        field2.CheckedAppearanceStateName = (string)eventArgs.NewValue;
                        OnFieldValueChanged(field, new PropertyChangedEventArgs<object>(eventArgs));
                    }
                }
            }
            else if (field is PdfInteractiveFormComboBoxField)
            {
                if (fieldValue.Count >= 1)
                {
                    string newValue = fieldValue[0];

                    PdfInteractiveFormComboBoxField field2 = (PdfInteractiveFormComboBoxField)field;
                    string oldValue = field2.SelectedItem;

                    PropertyChangingEventArgs<object> eventArgs = new PropertyChangingEventArgs<object>(oldValue, newValue);
                    if (OnFieldValueChanging(field, eventArgs))
                    {
                        field2.SelectedItem = (string)eventArgs.NewValue;
                        OnFieldValueChanged(field, new PropertyChangedEventArgs<object>(eventArgs));
                    }
                }
            }
            else if (field is PdfInteractiveFormListBoxField)
            {
                PdfInteractiveFormListBoxField field2 = (PdfInteractiveFormListBoxField)field;
                List<string> itemList = GetChoiceFieldItemList(field2);

                List<string> selectedItemNames = new List<string>();
                List<int> selectedItemIndexes = new List<int>();
                foreach (string selectedItemName in fieldValue)
                {
                    int selectedItemIndex = itemList.IndexOf(selectedItemName);
                    // Names that match no item are ignored. A name repeated in the file is added
                    // only once.
                    if (selectedItemIndex >= 0 && !selectedItemIndexes.Contains(selectedItemIndex))
                    {
                        selectedItemNames.Add(selectedItemName);
                        selectedItemIndexes.Add(selectedItemIndex);
                    }
                }

                int[] selIndexes = selectedItemIndexes.ToArray();
                string[] selNames = selectedItemNames.ToArray();

                // The selected indexes are used as sort keys, and the names are reordered together
                // with them. The selection therefore follows item-list order, not file order. For
                // example, file values [c, a] matching items 2 and 0 become indexes [0, 2] and
                // names [a, c].
                Array.Sort(selIndexes, selNames);
                
                string[] oldValue = field2.SelectedItems;
                PropertyChangingEventArgs<object> eventArgs = new PropertyChangingEventArgs<object>(oldValue, selNames);
                if (OnFieldValueChanging(field, eventArgs))
                {
                    // The raw value is set from the names the handler returned, while the indexes
                    // always come from the file. If a handler replaces NewValue, the two can
                    // differ.
                    field2.SetValue(PdfArray.Create((string[])eventArgs.NewValue));
                    field2.SelectedItemIndexes = selIndexes;
                    OnFieldValueChanged(field, new PropertyChangedEventArgs<object>(eventArgs));
                }
            }
        }

        /// <summary>
        /// Returns the items of choice field.
        /// </summary>
        /// <param name="field">The choice field.</param>
        /// <returns>The list of item values.</returns>
        private static List<string> GetChoiceFieldItemList(PdfInteractiveFormChoiceField field)
        {
            if (field.Items == null)
                return null;

            List<string> valueList = new List<string>();
            for (int i = 0; i < field.Items.Count; i++)
            {
                PdfInteractiveFormChoiceFieldItem item = field.Items[i];
                string value;
                // Extended items are matched by their exported value, and plain items by their
                // displayed value. This is the same string that the selected-name lists carry.
                if (item is PdfInteractiveFormChoiceFieldExtendedItem)
                    value = ((PdfInteractiveFormChoiceFieldExtendedItem)item).ExportedValue;
                else
                    value = item.DisplayedValue;
                valueList.Add(value);
            }
            return valueList;
        }

        #endregion


        #region Export

        /// <summary>
        /// Exports the specified interactive form fields to XML.
        /// </summary>
        /// <param name="interactiveForm">The document interactive form.</param>
        /// <param name="fields">The interactive form fields that must be exported.</param>
        /// <param name="xmlWriter">The XML writer to which form data must be exported.</param>
        /// <param name="outputStream">The stream to which form data is written.</param>
        private void Export(PdfDocumentInteractiveForm interactiveForm,
            IEnumerable<PdfInteractiveFormField> fields, XmlWriter xmlWriter, Stream outputStream)
        {
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("xfdf", "http://ns.adobe.com/xfdf/");
            // Whitespace inside field values must survive a round trip, so the whole document is
            // marked to preserve it.
            xmlWriter.WriteAttributeString("xml", "space", null, "preserve");

            PdfDocument document = interactiveForm.Document;

            string pdfFilePath = this.pdfFilePath;
            // A null path means "derive it from the streams". An empty string set by the caller
            // suppresses the "f" element entirely. Import overwrites this field with the href it
            // reads, so exporting after an import reuses that reference.
            if (pdfFilePath == null)
                pdfFilePath = GetPdfFilePath(xmlWriter, document, outputStream);
            if (!string.IsNullOrEmpty(pdfFilePath))
            {
                xmlWriter.WriteStartElement("f");
                xmlWriter.WriteAttributeString("href", pdfFilePath);
                xmlWriter.WriteEndElement();
            }

            Dictionary<PdfInteractiveFormField, List<PdfInteractiveFormField>> fieldParentKids = 
                new Dictionary<PdfInteractiveFormField, List<PdfInteractiveFormField>>();
            Dictionary<PdfInteractiveFormField, List<string>> fieldValues = new Dictionary<PdfInteractiveFormField, List<string>>();
            List<PdfInteractiveFormField> fieldsToExport = new List<PdfInteractiveFormField>();

            Dictionary<PdfInteractiveFormField, bool> expectedFields;
            if (fields == null)
            {
                expectedFields = null;
            }
            else
            {
                expectedFields = new Dictionary<PdfInteractiveFormField, bool>();
                foreach (PdfInteractiveFormField fld in fields)
                {
                    // Null entries in the filter are skipped. A filter that is empty after that
                    // exports no fields at all, because it is not null.
                    if (fld != null)
                        expectedFields[fld] = true;
                }
            }
            // The "fields" element is written only when at least one field or descendant
            // qualifies. Otherwise the document holds only the "f" and "ltrst" elements.
            if (FillFieldsToExport(interactiveForm.Fields, expectedFields, ExportFieldsWithoutValue, fieldParentKids, fieldValues, fieldsToExport))
            {


                xmlWriter.WriteStartElement("fields");
                WriteFields(xmlWriter, fieldParentKids, fieldValues, fieldsToExport);
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteStartElement("ltrst");

            string originalLastEndPointsBottomRight = document.XfaData.OriginalLatestPdfEndPointsBottomRight;
            string originalLastEndPointsBottomRightHexString = document.XfaData.OriginalLatestPdfEndPointsBottomRightHexString;
            // Both attributes are written together or not at all. When either value is null, an
            // empty "ltrst" element is written.
            if (originalLastEndPointsBottomRight != null && originalLastEndPointsBottomRightHexString != null)
            {
                xmlWriter.WriteAttributeString("stmBufEOFStr", originalLastEndPointsBottomRight);
                xmlWriter.WriteAttributeString("stmBufOff-1", originalLastEndPointsBottomRightHexString);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Fills the fields to export.
        /// </summary>
        /// <param name="fields">The parent fields.</param>
        /// <param name="exceptFields">The fields that must be exported.</param>
        /// <param name="exportFieldsWithoutValue">if set to <c>true</c> the interactive-form-fields without a value (value is empty, <c>null</c>, the selected item is absent, etc)are also exported.</param>
        /// <param name="fieldParentKids">The dictionary of parent fields.</param>
        /// <param name="fieldValues">The dictionary of field values.</param>
        /// <param name="fieldsToExport">The list of fields to export.</param>
        /// <returns><c>true</c> if at least one fieled must be exported, otherwise <c>false</c>.</returns>
        private bool FillFieldsToExport(PdfInteractiveFormFieldList fields,
            Dictionary<PdfInteractiveFormField, bool> exceptFields, bool exportFieldsWithoutValue, Dictionary<PdfInteractiveFormField, 
            List<PdfInteractiveFormField>> fieldParentKids, Dictionary<PdfInteractiveFormField, List<string>> fieldValues,
            List<PdfInteractiveFormField> fieldsToExport)
        {
            bool hasValue = false;

            for (int i = 0; i < fields.Count; i++)
            {
                PdfInteractiveFormField field = fields[i];
                // Fields flagged NoExport are skipped together with all of their kids.
                if (field != null && !field.IsNoExport)
                {
                    bool valueInitialized = false;
                    List<string> fldValues = new List<string>();



                    // Fields without a partial name get no value. They can still be exported
                    // through their kids, or as empty leaves when ExportFieldsWithoutValue is set.
                    if (!string.IsNullOrEmpty(field.PartialName))
                    {
                        if (field is PdfInteractiveFormTextField)
                        {
                            Type type = field.GetType();
                            // Types are compared exactly, not with "is". A barcode field and a
                            // plain text field get values, while any other text-field subclass
                            // exports only when ExportFieldsWithoutValue is set.
                            if (type == typeof(PdfInteractiveFormBarcodeField))
                            {
                                PdfInteractiveFormBarcodeField field2 = (PdfInteractiveFormBarcodeField)field;
                                if (field2.TextValue != null)
                                {
                                    valueInitialized = true;
                                    // An empty barcode text still counts as a value, so the field
                                    // is exported with no "value" child.
                                    if (field2.TextValue != string.Empty)
                                        fldValues.Add(field2.TextValue);
                                }
                            }
                            else if (type == typeof(PdfInteractiveFormTextField))
                            {
                                PdfInteractiveFormTextField field2 = (PdfInteractiveFormTextField)field;
                                if (!field2.IsFileSelect)
                                {
                                    if (field2.TextValue != null)
                                    {
                                        valueInitialized = true;
                                        // A plain text field adds the text even when it is empty,
                                        // which produces one empty "value" element. File-select
                                        // fields never get a value.
                                        fldValues.Add(field2.TextValue);
                                    }
                                }
                            }
                        }
                        else if (field is PdfInteractiveFormButtonField)
                        {
                            if (field is PdfInteractiveFormSwitchableButtonField)
                            {
                                PdfInteractiveFormSwitchableButtonField field2 = (PdfInteractiveFormSwitchableButtonField)field;
                                string value = field2.Value;
                                // A missing on-state is written as "Off". Import maps "Off" back
                                // to null, so an unchecked button survives the round trip.
                                if (value != null)
                                    fldValues.Add(value);
                                else
                                    fldValues.Add("Off");
                                valueInitialized = true;
                            }
                            else if (field is PdfInteractiveFormSwitchableButtonGroupField)
                            {
                                PdfInteractiveFormSwitchableButtonGroupField field2 = (PdfInteractiveFormSwitchableButtonGroupField)field;
                                string value = field2.CheckedAppearanceStateName;
                                if (value != null)
                                    fldValues.Add(value);
                                else
                                    fldValues.Add("Off");
                                valueInitialized = true;
                            }
                        }
                        else if (field is PdfInteractiveFormListBoxField)
                        {
                            PdfInteractiveFormListBoxField field2 = (PdfInteractiveFormListBoxField)field;
                            string[] selectedItemNames = field2.GetSelectedItemNames();
                            if (selectedItemNames != null &&
                                selectedItemNames.Length > 0)
                            {
                                valueInitialized = true;

                                for (int j = 0; j < selectedItemNames.Length; j++)
                                {
                                    // Empty names are skipped, but the field still counts as
                                    // having a value when the selection array is non-empty.
                                    if (selectedItemNames[j] != string.Empty)
                                        fldValues.Add(selectedItemNames[j]);
                                }
                            }
                        }
                        else if (field is PdfInteractiveFormComboBoxField)
                        {
                            PdfInteractiveFormComboBoxField field2 = (PdfInteractiveFormComboBoxField)field;
                            string[] selectedItemNames = field2.GetSelectedItemNames();
                            if (selectedItemNames != null)
                            {
                                // A combo box is expected to report exactly one selected name. Any
                                // other count stops the export with an exception.
                                if (selectedItemNames.Length != 1)
                                    throw new NotImplementedException();

                                string selectedItemName = selectedItemNames[0];

                                valueInitialized = true;
                                if (selectedItemName != string.Empty)
                                    fldValues.Add(selectedItemName);
                            }
                        }
                        else if (field is PdfInteractiveFormSignatureField)
                        {
                            // if signature exists
                            if (field.FieldValue != null)
                            {
                                valueInitialized = true;
                            }
                        }
                    }

                    // has fields must exported
                    if (valueInitialized || (exportFieldsWithoutValue && field.Kids == null))
                    {
                        // The filter applies only to fields that carry their own value. A parent
                        // is added whenever any of its kids is exported, even if the parent itself
                        // was not in the filter. Listing only a parent exports none of its kids.
                        if (exceptFields == null || exceptFields.ContainsKey(field))
                        {
                            fieldsToExport.Add(field);
                            hasValue = true;
                            fieldValues[field] = fldValues;
                        }
                    }
                    else if (field.Kids != null)
                    {
                        List<PdfInteractiveFormField> fieldsToExport2 = new List<PdfInteractiveFormField>();
                        if (FillFieldsToExport(field.Kids, exceptFields, exportFieldsWithoutValue, fieldParentKids, fieldValues, fieldsToExport2))
                        {
                            fieldsToExport.Add(field);
                            hasValue = true;

                            // A parent is recorded here and not in fieldValues. WriteFields uses
                            // this to emit nested "field" elements instead of "value" elements.
                            fieldParentKids[field] = fieldsToExport2;
                        }
                    }
                }
            }
            return hasValue;
        }

        /// <summary>
        /// Writes the form fields to XML.
        /// </summary>
        /// <param name="xmlWriter">The XML writer to which fields must be exported.</param>
        /// <param name="fieldParentKids">The dictionary of parent fields.</param>
        /// <param name="fieldValues">The dictionary of field values.</param>
        /// <param name="fieldsToExport">The list of fields to export.</param>
        private void WriteFields(XmlWriter xmlWriter, 
            Dictionary<PdfInteractiveFormField, List<PdfInteractiveFormField>> fieldParentKids,
            Dictionary<PdfInteractiveFormField, List<string>> fieldValues, List<PdfInteractiveFormField> fieldsToExport)
        {
            for (int i = 0; i < fieldsToExport.Count; i++)
            {
                PdfInteractiveFormField field = fieldsToExport[i];
                xmlWriter.WriteStartElement("field");

                xmlWriter.WriteAttributeString("name", field.PartialName);
                List<PdfInteractiveFormField> subFields;
                if (fieldParentKids.TryGetValue(field, out subFields))
                {
                    WriteFields(xmlWriter, fieldParentKids, fieldValues, subFields);
                }
                else
                {
                    List<string> fldValues;
                    if (fieldValues.TryGetValue(field, out fldValues))
                    {
                        foreach (string value in fldValues)
                        {
                            xmlWriter.WriteStartElement("value");
                            // Values that contain characters XML cannot carry are written as an
                            // empty "value" element, not dropped. This keeps the number of values
                            // per field unchanged.
                            if (!string.IsNullOrEmpty(value)
                                // characters, which cannot be write in XML
                                && !ContainsInvalidCharacters(value))
                            {
                                // write value
                                xmlWriter.WriteString(value);
                            }

                            // close tag with value
                            xmlWriter.WriteEndElement();
                        }
                    }
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Gets the name of PDF file for export to XFDF format.
        /// </summary>
        /// <param name="xmlWriter">The writer, which will write data form to stream.</param>
        /// <param name="document">The document.</param>
        /// <param name="outputStream">The stream to which form data is written.</param>
        /// <returns>
        /// The name of PDF file for export to XFDF format.
        /// </returns>
        private string GetPdfFilePath(XmlWriter xmlWriter, PdfDocument document, Stream outputStream)
        {
            // get original name of PDF file
            string inputFilePath = null;
            // A file name can be found only when the document was loaded from a FileStream. For
            // any other source this method returns null, and no "f" element is written.
            Stream inputStream = document.SourceStream;
            if (inputStream is FileStream)
                inputFilePath = (inputStream as FileStream).Name;

            // if PDF file name is known
            if (inputFilePath != null)
            {
                // get output file path (it may not match with the xmlWriter.BaseStream file path or outputStream file path!)
                if (outputStream == null && xmlWriter is XmlTextWriter)
                    outputStream = (xmlWriter as XmlTextWriter).BaseStream;

                string outputPath = null;
                if (outputStream is FileStream)
                    outputPath = (outputStream as FileStream).Name;

                // if output file path is known
                if (outputPath != null)
                {
                    // The reference is made relative to the folder that holds the XFDF file, not
                    // to the file itself.
                    string outputDirectory = Path.GetDirectoryName(outputPath);
                    return GetRelativePath(outputDirectory, inputFilePath);
                }

                // return file name with its full path
                string[] inputPathParts = GetPathParts(inputFilePath);
                return GetCompletePath(inputPathParts, true);
            }
            return null;
        }

        /// <summary>
        /// Gets the relative path.
        /// </summary>
        /// <param name="outputFilePath">The workspace file path.</param>
        /// <param name="inputFilePath">The file path.</param>
        /// <returns>
        /// The relative path.
        /// </returns>
        private string GetRelativePath(string outputFilePath, string inputFilePath)
        {
            string[] outputPathParts = GetPathParts(outputFilePath);
            string[] inputPathParts = GetPathParts(inputFilePath);

            // if files have different volumes name
            if (outputPathParts[0] != inputPathParts[0])
            {
                // return complete path
                return GetCompletePath(inputPathParts, true);
            }

            // find index of first different directory
            int sameSubdirectoryIndex = 1;
            int minLength = Math.Min(outputPathParts.Length, inputPathParts.Length);
            while (sameSubdirectoryIndex < minLength &&
                outputPathParts[sameSubdirectoryIndex] == inputPathParts[sameSubdirectoryIndex])
            {
                // Advances past every part the two full paths share. The volume (index 0) has
                // already been found equal, so the scan starts at 1.
                sameSubdirectoryIndex++;
            }

            // create a list, which will contains part of the path, which will return. 
            List<string> result = new List<string>();

            // for each subdirectory in the first file path after different subdirectory 
            // need add ".." to result
            if (outputPathParts.Length > sameSubdirectoryIndex)
            {
                // Adds one ".." for each output directory part after the shared prefix. For
                // example, the output directory C:\a\b\c splits into [C, a, b, c] and the input
                // C:\a\x\f.pdf splits into [C, a, x, f.pdf]. The shared index is 2, so two ".."
                // entries are added, then x and f.pdf, giving ..\..\x\f.pdf.
                for (int i = outputPathParts.Length; i > sameSubdirectoryIndex; i--)
                {
                    result.Add("..");
                }
            }

            // add to result parts of the second file path after different subdirectory 
            if (inputPathParts.Length > sameSubdirectoryIndex)
            {
                for (int i = sameSubdirectoryIndex; i < inputPathParts.Length; i++)
                {
                    result.Add(inputPathParts[i]);
                }
            }

            return GetCompletePath(result, false);
        }

        /// <summary>
        /// Gets the path parts.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        /// The path parts.
        /// </returns>
        private static string[] GetPathParts(string path)
        {
            // A relative path is resolved against the process's current directory before
            // splitting. Empty entries are dropped, so doubled or leading separators add no parts.
            string fullPath = Path.GetFullPath(path);
            char[] splitCharacters = new char[] { Path.DirectorySeparatorChar, Path.VolumeSeparatorChar };
            return fullPath.Split(splitCharacters, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Gets the complete path.
        /// </summary>
        /// <param name="pathParts">The path parts.</param>
        /// <param name="fromRoot">if set to <c>true</c> the path will start from the directory root.</param>
        /// <returns>The complete path.</returns>
        private static string GetCompletePath(IList<string> pathParts, bool fromRoot)
        {
            StringBuilder result = new StringBuilder();
            if (fromRoot)
            {
                // The volume separator was removed when the path was split, so an absolute path
                // comes back without it. For example, [C, a, f.pdf] becomes \C\a\f.pdf.
                result.Append(Path.DirectorySeparatorChar);
            }
            // pathParts must hold at least one item. With zero items, last is -1 and the final
            // Append reads index -1.
            int last = pathParts.Count - 1;
            for (int i = 0; i < last; i++)
            {
                result.Append(pathParts[i]);
                result.Append(Path.DirectorySeparatorChar);
            }
            result.Append(pathParts[last]);
            return result.ToString();
        }

        /// <summary>
        /// Determines whether the specified string contains characters, which are not valid in XML.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <returns><c>true</c> if string contains invalid characters, otherwise <c>false</c>.</returns>
        private static bool ContainsInvalidCharacters(string s)
        {
            // The list covers the control characters that XML 1.0 forbids, apart from tab, line
            // feed and carriage return, plus U+FFFE and U+FFFF.
            if (s.IndexOfAny(invalidCharacters) >= 0)
                return true;

            return false;
        }
        
        #endregion

        
        /// <summary>
        /// Characters, which are not valid in XML.
        /// </summary>
        private static char[] invalidCharacters = new char[] { '\0', (char)1, (char)2, (char)3, (char)4, (char)5, (char)6, (char)7, (char)8, (char)11, (char)12, (char)14, (char)15,
        (char)16, (char)17, (char)18, (char)19, (char)20, (char)21, (char)22, (char)23, (char)24, (char)25, (char)26,(char)27, (char)28, (char)29, (char)30, (char)31, (char)0xFFFE, (char)0xFFFF };
        #endregion

        #endregion

    }
}
