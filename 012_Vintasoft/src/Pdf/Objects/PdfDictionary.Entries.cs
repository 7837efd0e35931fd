namespace Pdf.Objects
{
    using System.Collections.Generic;
    using Pdf.Encoding;
    using Pdf.Parsing;

    internal partial class PdfDictionary
    {
        private Dictionary<string, PdfNode> GetEntries()
        {
            if (entries == null)
            {
                entries = new Dictionary<string, PdfNode>();
            }
            return entries;
        }

        /// <summary>
        /// Gets the value of the key; a reference is followed to the object it points to.
        /// </summary>
        internal PdfNode ResolveValue(string key)
        {
            return Resolve(GetStoredValue(key));
        }

        /// <summary>
        /// Adds the value under the key.
        /// </summary>
        internal void AddValue(string key, PdfNode value)
        {
            SetEntry(key, value);
        }

        /// <summary>
        /// Sets the value of the key, replacing an earlier one.
        /// </summary>
        internal void SetEntry(string key, PdfNode value)
        {
            if (value != null)
            {
                value.SetParent(this);
            }
            GetEntries()[key] = value;
            NotifyChanged();
        }

        /// <summary>
        /// Gets the number of entries.
        /// </summary>
        internal int GetEntryCount()
        {
            return GetEntries().Count;
        }

        /// <summary>
        /// Gets the integer value of the key, or -1 when the key holds no integer.
        /// </summary>
        internal int GetInteger(string key)
        {
            PdfInteger value = ResolveValue(key) as PdfInteger;
            return value != null ? value.GetValue() : -1;
        }

        /// <summary>
        /// Gets the value of the key as stored, or null.
        /// </summary>
        internal PdfNode GetStoredValue(string key)
        {
            PdfNode value;
            GetEntries().TryGetValue(key, out value);
            return value;
        }

        internal bool HasKey(string key)
        {
            return GetEntries().ContainsKey(key);
        }

        internal void RemoveEntry(string key)
        {
            if (GetEntries().Remove(key))
            {
                NotifyChanged();
            }
        }

        internal void Add(string key, PdfNode value)
        {
            SetEntry(key, value);
        }

        internal bool ContainsKey(string key)
        {
            return HasKey(key);
        }

        internal void Remove(string key)
        {
            RemoveEntry(key);
        }

        internal PdfNode GetValue(string key)
        {
            return GetStoredValue(key);
        }

        internal PdfNode GetItem(string key)
        {
            return GetStoredValue(key);
        }

        internal void SetValue(string key, PdfNode value)
        {
            SetEntry(key, value);
        }

        internal void SetItem(string key, PdfNode value)
        {
            SetEntry(key, value);
        }

        internal PdfNode GetResolved(string key)
        {
            return ResolveValue(key);
        }

        internal PdfNode GetResolvedValue(string key)
        {
            return ResolveValue(key);
        }

        /// <summary>
        /// Gets the name stored under the key, or null when the key holds no name.
        /// </summary>
        internal string GetName(string key)
        {
            PdfName name = ResolveValue(key) as PdfName;
            return name != null ? name.GetValue() : null;
        }

        internal void SetName(string key, string value)
        {
            SetEntry(key, new PdfName(value));
        }

        internal void SetInteger(string key, int value)
        {
            SetEntry(key, new PdfInteger(value));
        }

        private static PdfNode Resolve(PdfNode value)
        {
            PdfReference reference = value as PdfReference;
            if (reference != null)
            {
                PdfIndirectObject target = reference.Resolve();
                return target != null ? target.GetValue() : null;
            }
            return value;
        }

        /// <summary>
        /// Reads key and value pairs between the opening and closing brackets.
        /// </summary>
        internal override bool Read(PdfSource source)
        {
            if (source.ReadToken() != System.Text.Encoding.ASCII.GetString(openBytes))
            {
                return false;
            }
            Dictionary<string, PdfNode> list = new Dictionary<string, PdfNode>();
            string close = System.Text.Encoding.ASCII.GetString(closeBytes);
            while (true)
            {
                string token = source.ReadToken();
                if (token == null)
                {
                    return false;
                }
                if (token == close)
                {
                    break;
                }
                if (token[0] != '/')
                {
                    return false;
                }
                PdfNode value = source.ReadObject();
                if (value == null)
                {
                    return false;
                }
                value.SetParent(this);
                list[PdfText.DecodeNameEscapes(token.Substring(1))] = value;
            }
            entries = list;
            isDirty = false;
            return true;
        }

        /// <summary>
        /// Keys holding null are left out, which PDF reads the same as a null value.
        /// </summary>
        internal override void Write(PdfSource source)
        {
            source.WriteBytes(openBytes);
            foreach (KeyValuePair<string, PdfNode> entry in GetEntries())
            {
                if (entry.Value == null)
                {
                    continue;
                }
                source.WriteBytes(slashBytes);
                source.WriteText(PdfText.EscapeName(entry.Key));
                source.WriteBytes(spaceBytes);
                entry.Value.Write(source);
                source.WriteBytes(spaceBytes);
            }
            source.WriteBytes(closeBytes);
            SetDirty(false);
        }
    }
}
