using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The object of a tree node seen as the array or the dictionary it is: items by index, entries by key.
    /// </summary>
    internal sealed class PdfTreeNodeStorage
    {
        PdfTreeNodeBase _node;

        internal PdfTreeNodeStorage(PdfTreeNodeBase node)
        {
            _node = node;
        }

        PdfArray Array
        {
            get { return (PdfArray)_node.GetObject(); }
        }

        PdfDictionary Dictionary
        {
            get { return (PdfDictionary)_node.GetObject(); }
        }

        /// <summary>Gets or sets an item of the array (as stored).</summary>
        internal PdfBasicObject this[int index]
        {
            get { return Array[index]; }
            set { Array[index] = value; }
        }

        /// <summary>Gets or sets an entry of the dictionary (as stored; null removes).</summary>
        internal PdfBasicObject this[string key]
        {
            get { return Dictionary[key]; }
            set { Dictionary[key] = value; }
        }

        /// <summary>Gets the item count of the array.</summary>
        internal int Count
        {
            get { return Array.Count; }
        }

        internal void Add(PdfBasicObject item)
        {
            Array.Add(item);
        }

        internal PdfBasicObject GetObject(int index)
        {
            return index < Array.Count ? Array.Get(index) : null;
        }

        internal string GetName(int index)
        {
            return Array.GetName(index);
        }

        internal void SetInt(int index, int value)
        {
            Array[index] = new PdfIntegerNumber(value);
        }

        internal void SetFloat(int index, float value)
        {
            Array[index] = PdfArray.CreateNumber(value);
        }

        internal bool ContainsKey(string key)
        {
            return Dictionary.ContainsKey(key);
        }

        internal PdfBasicObject Get(string key)
        {
            return Dictionary.Get(key);
        }

        internal bool Remove(string key)
        {
            return Dictionary.Remove(key);
        }

        internal int GetInt(string key)
        {
            return Dictionary.GetInt(key);
        }

        internal void SetInteger(string key, int value)
        {
            Dictionary.SetInteger(key, value);
        }

        internal string GetUnicodeString(string key)
        {
            return Dictionary.GetUnicodeString(key);
        }

        internal void SetUnicodeString(string key, string value)
        {
            Dictionary.SetUnicodeString(key, value);
        }

        internal PdfIndirectReference GetIndirectReference(string key)
        {
            return Dictionary.GetIndirectReference(key);
        }
    }
}
