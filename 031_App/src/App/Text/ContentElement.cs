using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace App.Text
{
    /// <summary>
    /// An operation of a content stream (PDF 32000-1, 7.8.2): an operator with its operands, as
    /// <see cref="ContentTokenizer"/> reads them (double, bool, ContentName, byte[], List&lt;object&gt;,
    /// Dictionary&lt;string, object&gt;, null; an inline image is the operand of "BI").
    /// An element with a name and no operands is written as its name.
    /// </summary>
    internal class ContentElement : IDisposable
    {

        #region Fields

        /// <summary>
        /// The operator.
        /// </summary>
        string _name;

        /// <summary>
        /// The operands.
        /// </summary>
        List<object> _operands;

        #endregion



        #region Constructors

        internal ContentElement(string name)
            : this(name, new List<object>())
        {
        }

        internal ContentElement(string name, List<object> operands)
        {
            _name = name;
            _operands = operands;
        }

        #endregion



        #region Methods

        internal string GetName()
        {
            return _name;
        }

        internal List<object> GetOperands()
        {
            return _operands;
        }

        public virtual bool Equals(ContentElement other)
        {
            // Equality and the hash code both compare the serialised text, so they agree. Elements
            // that serialise alike are equal, and each call rebuilds the string.
            return other != null && other.GetType() == GetType() && ToString() == other.ToString();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ContentElement);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Returns the operation in content stream syntax; strings are written in hexadecimal
        /// and binary data (inline images) as characters 0 to 255.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // An inline image is recognised only when it is the sole operand. It is then written
            // as BI ... ID data EI, whatever the element name is.
            ContentInlineImage image = _operands.Count == 1 ? _operands[0] as ContentInlineImage : null;
            if (image != null)
            {
                result.Append("BI");
                foreach (KeyValuePair<string, object> parameter in image.Parameters)
                {
                    result.Append(' ');
                    AppendOperand(result, new ContentName(parameter.Key));
                    result.Append(' ');
                    AppendOperand(result, parameter.Value);
                }
                result.Append(" ID ");
                foreach (byte b in image.Data)
                    result.Append((char)b);
                // The newline separates the image data from EI.
                result.Append("\nEI");
                return result.ToString();
            }
            foreach (object operand in _operands)
            {
                AppendOperand(result, operand);
                result.Append(' ');
            }
            result.Append(_name);
            return result.ToString();
        }

        static void AppendOperand(StringBuilder result, object operand)
        {
            if (operand == null)
            {
                result.Append("null");
            }
            else if (operand is double)
            {
                // Going through decimal avoids exponent forms such as 1E-07, which content syntax
                // lacks, and keeps at most six decimals. NaN, infinity and values beyond the
                // decimal range throw OverflowException.
                result.Append(((decimal)(double)operand).ToString("0.######", CultureInfo.InvariantCulture));
            }
            else if (operand is bool)
            {
                result.Append((bool)operand ? "true" : "false");
            }
            else if (operand is ContentName)
            {
                result.Append('/');
                foreach (char c in ((ContentName)operand).Value)
                {
                    // Delimiters, '#' and characters outside 21 to 7E are written as #XX. Only the
                    // low byte of each character is written.
                    if (c < 0x21 || c > 0x7e || c == '#' || ContentTokenizer.IsDelimiter(c))
                        result.Append('#').Append((c & 0xff).ToString("X2"));
                    else
                        result.Append(c);
                }
            }
            else if (operand is byte[])
            {
                result.Append('<');
                foreach (byte b in (byte[])operand)
                    result.Append(b.ToString("X2"));
                result.Append('>');
            }
            else if (operand is List<object>)
            {
                result.Append('[');
                List<object> array = (List<object>)operand;
                for (int i = 0; i < array.Count; i++)
                {
                    if (i > 0)
                        result.Append(' ');
                    AppendOperand(result, array[i]);
                }
                result.Append(']');
            }
            else if (operand is Dictionary<string, object>)
            {
                result.Append("<<");
                foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)operand)
                {
                    AppendOperand(result, new ContentName(entry.Key));
                    result.Append(' ');
                    AppendOperand(result, entry.Value);
                    // Every entry, the last one included, is followed by a space, so the output
                    // reads as <</A 1 >>.
                    result.Append(' ');
                }
                result.Append(">>");
            }
            else
            {
                result.Append(Convert.ToString(operand, CultureInfo.InvariantCulture));
            }
        }

        #endregion

    }
}
