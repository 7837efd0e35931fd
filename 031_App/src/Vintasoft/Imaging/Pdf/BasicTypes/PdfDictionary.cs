using System.Collections.Generic;

using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF dictionary object (ISO 32000-1, 7.3.7). Keys are names without the leading solidus.
    /// </summary>
    public partial class PdfDictionary : PdfBasicObject
    {
        Dictionary<string, PdfBasicObject> _entries = new Dictionary<string, PdfBasicObject>();

        List<string> _keys = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDictionary"/> class.
        /// </summary>
        public PdfDictionary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDictionary"/> class.
        /// </summary>
        public PdfDictionary(PdfDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Gets or sets the entry (as stored: references are not followed). Null removes the entry.
        /// </summary>
        public PdfBasicObject this[string key]
        {
            get
            {
                PdfBasicObject value;
                if (key != null && _entries.TryGetValue(key, out value))
                    return value;
                return null;
            }
            set
            {
                if (value == null)
                {
                    Remove(key);
                    return;
                }
                if (!_entries.ContainsKey(key))
                    _keys.Add(key);
                _entries[key] = value;
            }
        }

        /// <summary>
        /// Gets the keys in their order.
        /// </summary>
        public string[] Keys
        {
            get { return _keys.ToArray(); }
        }

        /// <summary>
        /// Gets the entry count.
        /// </summary>
        public int Count
        {
            get { return _keys.Count; }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.Dictionary; }
        }

        /// <summary>
        /// Determines whether the dictionary holds a key.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return key != null && _entries.ContainsKey(key);
        }

        /// <summary>
        /// Removes an entry.
        /// </summary>
        public bool Remove(string key)
        {
            if (key == null || !_entries.Remove(key))
                return false;
            _keys.Remove(key);
            return true;
        }

        /// <summary>
        /// Returns the entry with references followed, or null.
        /// </summary>
        public PdfBasicObject Get(string key)
        {
            PdfBasicObject value = this[key];
            return value == null ? null : Extract(value);
        }

        /// <summary>
        /// Returns the entry as an array (references followed), or null.
        /// </summary>
        public PdfArray GetArray(string key)
        {
            return Get(key) as PdfArray;
        }

        /// <summary>
        /// Returns the entry as a dictionary (references followed), or null.
        /// </summary>
        public PdfDictionary GetDictionary(string key)
        {
            return Get(key) as PdfDictionary;
        }

        /// <summary>
        /// Returns the entry as a name value, or null.
        /// </summary>
        public string GetName(string key)
        {
            PdfName name = Get(key) as PdfName;
            return name == null ? null : name.Value;
        }

        /// <summary>
        /// Returns the entry as a name value, or null (same as <see cref="GetName"/>).
        /// </summary>
        internal string GetNameValue(string key)
        {
            return GetName(key);
        }

        /// <summary>
        /// Sets the entry to a name (null removes the entry).
        /// </summary>
        internal void SetNameValue(string key, string value)
        {
            this[key] = value == null ? null : new PdfName(value);
        }

        /// <summary>
        /// Returns the entry as an integer (0 when missing or no number).
        /// </summary>
        internal int GetInt(string key)
        {
            PdfNumber number = Get(key) as PdfNumber;
            return number == null ? 0 : number.ValueAsInt;
        }

        /// <summary>
        /// Returns the entry as a float, or a default value.
        /// </summary>
        public float GetFloat(string key, float defaultValue)
        {
            PdfNumber number = Get(key) as PdfNumber;
            return number == null ? defaultValue : number.ValueAsFloat;
        }

        /// <summary>
        /// Copies the entries to another dictionary.
        /// </summary>
        /// <param name="target">The dictionary that receives the entries.</param>
        /// <param name="overwrite">Whether entries the target holds already are replaced.</param>
        /// <param name="excludedKeys">Keys not copied (may be null).</param>
        public void CopyTo(PdfDictionary target, bool overwrite, string[] excludedKeys)
        {
            foreach (string key in _keys)
            {
                if (excludedKeys != null && System.Array.IndexOf(excludedKeys, key) >= 0)
                    continue;
                if (!overwrite && target.ContainsKey(key))
                    continue;
                target[key] = _entries[key];
            }
        }

        /// <summary>
        /// Returns a copy of this dictionary that belongs to a document: nested direct objects are
        /// copied, objects of another document are copied with the objects they refer to.
        /// </summary>
        public PdfDictionary CreateCopy(PdfDocument document)
        {
            return (PdfDictionary)PdfObjectCopier.Copy(this, document, new Dictionary<PdfIndirectObject, PdfIndirectReference>());
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            if (parser.LastToken != "<<")
                return false;
            _entries.Clear();
            _keys.Clear();
            Document = parser.Document;
            while (true)
            {
                PdfBasicObject key = parser.ReadBasicObject();
                if (key == null)
                    return parser.LastToken == ">>";
                PdfName name = key as PdfName;
                if (name == null)
                    return false;
                PdfBasicObject value = parser.ReadValue(false);
                if (value == null)
                {
                    // a key without a value before the end is dropped
                    if (parser.LastToken == ">>")
                        return true;
                    return false;
                }
                if (!(value is PdfNull))
                    this[name.Value] = value;
            }
        }

        internal override void Write(PdfObjectWriter writer)
        {
            WriteEntries(writer);
        }

        /// <summary>
        /// Writes the entries in dictionary syntax.
        /// </summary>
        internal void WriteEntries(PdfObjectWriter writer)
        {
            writer.WriteToken("<<");
            foreach (string key in _keys)
            {
                new PdfName(key).Write(writer);
                _entries[key].Write(writer);
            }
            writer.WriteToken(">>");
        }
    }
}
