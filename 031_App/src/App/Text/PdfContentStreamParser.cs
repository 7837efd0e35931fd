/*
 * Groups content elements into one composite element and defines a plain named element.
 * ContentNodeList keeps its own copy of the given elements. It compares two lists element by
 * element in order, disposes every child and then drops the list, and prints the children joined
 * by single spaces. NamedContentNode adds nothing to its base beyond the name it passes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace App.Text
{
    /// <summary>
    /// Represents a list of content elements.
    /// </summary>
    internal class ContentNodeList : ContentElement, IEnumerable<ContentElement>
    {
        #region Fields

        List<ContentElement> _elements;

        #endregion


        #region Constructors

        /// <summary>
        /// The list has no name of its own, and the params array is copied, so later edits to the
        /// caller's array don't reach it.
        /// </summary>
        internal ContentNodeList(params ContentElement[] elements)
            : base(null)
        {
            _elements = new List<ContentElement>(elements);
        }

        #endregion


        #region Methods

        public override bool Equals(ContentElement other)
        {
            if (!(other is ContentNodeList))
                return false;

            ContentNodeList list = (ContentNodeList)other;
            // Lists of different length are never equal. Equal length still needs each pair at the
            // same index to match.
            if (list._elements.Count != _elements.Count)
                return false;

            for (int i = 0; i < _elements.Count; i++)
            {
                // The static object.Equals treats two null entries as equal and otherwise defers
                // to the element's own Equals.
                if (!object.Equals(_elements[i], list._elements[i]))
                    return false;
            }
            return true;
        }

        public override void Dispose()
        {
            // Setting the list to null makes a second Dispose call do nothing.
            if (_elements != null)
            {
                for (int i = 0; i < _elements.Count; i++)
                    _elements[i].Dispose();
                _elements = null;
            }
        }

        public override string ToString()
        {
            if (_elements.Count == 0)
                return string.Empty;

            StringBuilder result = new StringBuilder();
            // The last element is appended outside the loop, so no trailing space is added. For
            // example, elements printing "a", "b" and "c" give "a b c".
            for (int i = 0; i < _elements.Count - 1; i++)
            {
                result.Append(_elements[i].ToString());
                result.Append(' ');
            }
            result.Append(_elements[_elements.Count - 1].ToString());
            return result.ToString();
        }

        public IEnumerator<ContentElement> GetEnumerator()
        {
            // The generic enumerator walks a snapshot copy. The non-generic one below walks the
            // live list.
            return new List<ContentElement>(_elements).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        #endregion
    }
}
namespace App.Text
{
    /// <summary>
    /// Represents a content element with a name.
    /// </summary>
    internal class NamedContentNode : ContentElement
    {
        internal NamedContentNode(string name)
            : base(name)
        {
        }
    }
}
