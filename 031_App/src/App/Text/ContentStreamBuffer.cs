using System.Collections.Generic;
using System.Text;

namespace App.Text
{
    /// <summary>
    /// The operations of a content stream, in order.
    /// </summary>
    internal class ContentStreamBuffer
    {

        #region Fields

        List<ContentElement> _elements = new List<ContentElement>();

        #endregion



        #region Methods

        /// <summary>
        /// Returns the operations (the list itself: writers add to it).
        /// </summary>
        internal List<ContentElement> GetElements()
        {
            return _elements;
        }

        /// <summary>
        /// Returns the operations in content stream syntax, separated by the given character.
        /// </summary>
        internal string ToContentString(char separator)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < _elements.Count; i++)
            {
                if (i > 0)
                    result.Append(separator);
                result.Append(_elements[i].ToString());
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns the content stream data (operations separated by line feeds; characters 0 to 255 as bytes).
        /// </summary>
        internal byte[] GetBytes()
        {
            string text = ToContentString('\n');
            byte[] result = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
                result[i] = (byte)text[i];
            return result;
        }

        #endregion

    }
}
