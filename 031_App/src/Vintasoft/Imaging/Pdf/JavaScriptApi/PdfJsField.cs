using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// The JavaScript "Field" object of an interactive form field.
    /// </summary>
    public class PdfJsField : PdfJsObject
    {

        #region Fields

        PdfJsDoc _doc;

        PdfInteractiveFormField _source;

        #endregion



        #region Constructors

        public PdfJsField(PdfJsDoc doc, PdfInteractiveFormField source)
        {
            _doc = doc;
            _source = source;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the field.
        /// </summary>
        public PdfInteractiveFormField Source
        {
            get { return _source; }
        }

        /// <summary>
        /// Gets the fully qualified name of the field.
        /// </summary>
        public string name
        {
            get { return _source.FullyQualifiedName; }
        }

        /// <summary>
        /// Gets the type of the field: Text, CheckBox, RadioButton, Button, ComboBox, ListBox, Signature or Unknown.
        /// </summary>
        public string type
        {
            get
            {
                if (_source is PdfInteractiveFormTextField)
                    return "Text";
                if (_source is PdfInteractiveFormCheckBoxField || _source is PdfInteractiveFormCheckBoxGroupField)
                    return "CheckBox";
                if (_source is PdfInteractiveFormRadioButtonField || _source is PdfInteractiveFormRadioButtonGroupField)
                    return "RadioButton";
                if (_source is PdfInteractiveFormButtonField)
                    return "Button";
                if (_source is PdfInteractiveFormComboBoxField)
                    return "ComboBox";
                if (_source is PdfInteractiveFormListBoxField)
                    return "ListBox";
                if (_source is PdfInteractiveFormSignatureField)
                    return "Signature";
                return "Unknown";
            }
        }

        /// <summary>
        /// Gets a value indicating whether several items of a list box can be selected (Ff bit 22).
        /// </summary>
        public bool multipleSelection
        {
            get { return _source is PdfInteractiveFormListBoxField && (_source.Flags & (1 << 21)) != 0; }
        }

        /// <summary>
        /// Gets or sets the value of the field: a string, or a string array for several selected
        /// list box items; check boxes and radio buttons give the name of their state ("Off" when off).
        /// </summary>
        public object value
        {
            get
            {
                if (_source is PdfInteractiveFormSwitchableButtonField)
                    return ((PdfInteractiveFormSwitchableButtonField)_source).Value ?? "Off";
                if (_source is PdfInteractiveFormSwitchableButtonGroupField)
                    return ((PdfInteractiveFormSwitchableButtonGroupField)_source).CheckedAppearanceStateName ?? "Off";
                return ToValue(_source.FieldValue);
            }
            set
            {
                string[] items = value as string[];
                string text = value == null ? null : (items == null ? value.ToString() : null);
                if (_source is PdfInteractiveFormSwitchableButtonField)
                    ((PdfInteractiveFormSwitchableButtonField)_source).Value = text == "Off" ? null : text;
                else if (_source is PdfInteractiveFormSwitchableButtonGroupField)
                    ((PdfInteractiveFormSwitchableButtonGroupField)_source).CheckedAppearanceStateName = text == "Off" ? null : text;
                else if (items != null)
                    _source.SetValue(PdfArray.Create(items));
                else
                    _source.SetValue(text == null ? null : new PdfString(text));
            }
        }

        /// <summary>
        /// Gets the default value of the field (DV), as <see cref="value"/> gives values.
        /// </summary>
        public object defaultValue
        {
            get { return ToValue(_source.FieldDefaultValue); }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the script value of a field value: text strings and names as strings, an array of
        /// one item as that item, an array of several as a string array.
        /// </summary>
        static object ToValue(PdfBasicObject value)
        {
            value = PdfBasicObject.Extract(value);
            if (value is PdfString)
                return ((PdfString)value).ValueAsTextString;
            if (value is PdfName)
                return ((PdfName)value).Value;
            if (value is PdfStream)
                return System.Text.Encoding.UTF8.GetString(((PdfStream)value).GetDecodedData());
            PdfArray array = value as PdfArray;
            if (array == null)
                return null;
            string[] items = new string[array.Count];
            for (int i = 0; i < array.Count; i++)
                items[i] = ToValue(array.Get(i)) as string;
            if (items.Length == 1)
                return items[0];
            return items;
        }

        #endregion

    }
}
