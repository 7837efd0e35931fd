using System;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Tree nodes of a dictionary by name (as CharProcs of a Type 3 font).
    /// </summary>
    internal class PdfNamedDictionary<T> where T : PdfTreeNodeBase
    {
        PdfDocument _document;

        PdfDictionary _dictionary;

        Func<PdfBasicObject, T> _create;

        internal PdfNamedDictionary(PdfDocument document, PdfDictionary dictionary, Func<PdfBasicObject, T> create)
        {
            _document = document;
            _dictionary = dictionary;
            _create = create;
        }

        internal bool TryGetValue(string name, out T value)
        {
            PdfBasicObject item = _dictionary.ContainsKey(name) ? _dictionary[name] : null;
            value = item == null ? null : _create(item);
            return value != null;
        }

        internal T this[string name]
        {
            get
            {
                T value;
                TryGetValue(name, out value);
                return value;
            }
            set { _dictionary[name] = value.MakeIndirect(); }
        }
    }
}
