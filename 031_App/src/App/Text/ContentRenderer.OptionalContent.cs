using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    /// <summary>
    /// Optional content (PDF 32000-1, 8.11): content marked with an optional content group or
    /// membership dictionary that is off in the default configuration is not drawn.
    /// </summary>
    internal sealed partial class ContentRenderer
    {
        #region Fields

        /// <summary>For each open marked-content sequence: whether it hides its content.</summary>
        readonly Stack<bool> _markedContent = new Stack<bool>();

        /// <summary>The number of open marked-content sequences that hide their content.</summary>
        int _hiddenDepth;

        /// <summary>The default configuration of optional content (D of OCProperties).</summary>
        PdfDictionary _optionalContentConfiguration;

        bool _optionalContentConfigurationRead;

        #endregion


        #region Properties

        /// <summary>
        /// Gets a value indicating whether the content now being run is hidden.
        /// </summary>
        internal bool IsContentHidden
        {
            get { return _hiddenDepth > 0; }
        }

        #endregion


        #region Methods

        partial void BeginMarkedContent(string tag, object properties)
        {
            bool hides = false;
            if (tag == "OC")
            {
                PdfBasicObject value = null;
                ContentName name = properties as ContentName;
                if (name != null)
                    value = GetResource("Properties", name.Value);
                hides = value != null && !IsOptionalContentVisible(value, 0);
            }
            _markedContent.Push(hides);
            if (hides)
                _hiddenDepth++;
        }

        partial void EndMarkedContent()
        {
            if (_markedContent.Count > 0 && _markedContent.Pop())
                _hiddenDepth--;
        }

        /// <summary>
        /// Returns whether an optional content group or membership dictionary is visible.
        /// </summary>
        internal bool IsOptionalContentVisible(PdfBasicObject value, int depth)
        {
            PdfDictionary dictionary = PdfBasicObject.Extract(value) as PdfDictionary;
            if (dictionary == null || depth > 8)
                return true;
            if (dictionary.GetName("Type") == "OCMD")
            {
                PdfBasicObject groups = dictionary.Get("OCGs");
                List<bool> states = new List<bool>();
                if (groups is PdfArray)
                {
                    PdfArray array = (PdfArray)groups;
                    for (int i = 0; i < array.Count; i++)
                        states.Add(IsOptionalContentVisible(array[i], depth + 1));
                }
                else if (groups is PdfDictionary)
                    states.Add(IsOptionalContentVisible(dictionary["OCGs"], depth + 1));
                if (states.Count == 0)
                    return true;
                switch (dictionary.GetName("P"))
                {
                    case "AllOn":
                        return !states.Contains(false);
                    case "AnyOff":
                        return states.Contains(false);
                    case "AllOff":
                        return !states.Contains(true);
                    default:
                        return states.Contains(true);
                }
            }
            PdfDictionary configuration = GetOptionalContentConfiguration();
            if (configuration == null)
                return true;
            PdfBasicObject group = value is PdfIndirectReference ? value : dictionary;
            if (configuration.GetName("BaseState") == "OFF")
                return Contains(configuration.GetArray("ON"), group, dictionary);
            return !Contains(configuration.GetArray("OFF"), group, dictionary);
        }

        PdfDictionary GetOptionalContentConfiguration()
        {
            if (!_optionalContentConfigurationRead)
            {
                _optionalContentConfigurationRead = true;
                if (_document != null && _document.Catalog != null)
                {
                    PdfDictionary properties = _document.Catalog.GetDictionary().GetDictionary("OCProperties");
                    if (properties != null)
                        _optionalContentConfiguration = properties.GetDictionary("D");
                }
            }
            return _optionalContentConfiguration;
        }

        /// <summary>
        /// Returns whether the array names the group (by reference or as the same dictionary).
        /// </summary>
        static bool Contains(PdfArray array, PdfBasicObject group, PdfDictionary dictionary)
        {
            if (array == null)
                return false;
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i].Equals(group) || ReferenceEquals(array.Get(i), dictionary))
                    return true;
            }
            return false;
        }

        #endregion
    }
}
