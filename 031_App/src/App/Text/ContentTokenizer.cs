using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace App.Text
{
    /// <summary>
    /// A name operand of a content stream (the text after the solidus, escapes resolved).
    /// </summary>
    internal sealed class ContentName
    {
        internal readonly string Value;

        internal ContentName(string value)
        {
            Value = value;
        }

        public override string ToString()
        {
            // Escapes are not written back, so a name holding a delimiter or white space does not
            // print as it was read.
            return "/" + Value;
        }
    }

    /// <summary>
    /// An inline image of a content stream (BI dictionary ID data EI).
    /// </summary>
    internal sealed class ContentInlineImage
    {
        internal Dictionary<string, object> Parameters;
        internal byte[] Data;
    }

    /// <summary>
    /// Splits a PDF content stream into operands and operators (PDF 32000-1, 7.2 and 7.8.2).
    /// Operands: double, bool, ContentName, byte[] (string), List&lt;object&gt; (array),
    /// Dictionary&lt;string, object&gt; (dictionary), null (null object). Operators are returned as string.
    /// </summary>
    internal sealed class ContentTokenizer
    {
        readonly byte[] _data;
        int _pos;

        /// <summary>
        /// Marks the end of a composite object while reading it.
        /// </summary>
        static readonly object EndMark = new object();

        internal ContentTokenizer(byte[] data)
        {
            _data = data;
            _pos = 0;
        }

        internal static bool IsWhiteSpace(int b)
        {
            // These are the six PDF white-space bytes: NUL, tab, line feed, form feed, carriage
            // return and space.
            return b == 0 || b == 9 || b == 10 || b == 12 || b == 13 || b == 32;
        }

        internal static bool IsDelimiter(int b)
        {
            return b == '(' || b == ')' || b == '<' || b == '>' || b == '[' || b == ']' ||
                b == '{' || b == '}' || b == '/' || b == '%';
        }

        /// <summary>
        /// Reads the next operator with its operands; returns false at the end of the stream.
        /// </summary>
        internal bool ReadOperation(List<object> operands, out string op)
        {
            operands.Clear();
            while (true)
            {
                bool isOperator;
                object value;
                if (!ReadToken(out value, out isOperator))
                {
                    op = null;
                    return false;
                }
                if (isOperator)
                {
                    op = (string)value;
                    return true;
                }
                operands.Add(value);
            }
        }

        /// <summary>
        /// Reads the inline image that follows a "BI" operator.
        /// </summary>
        internal ContentInlineImage ReadInlineImage()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            while (true)
            {
                object key;
                bool isOperator;
                if (!ReadToken(out key, out isOperator))
                    throw new EndOfStreamException();
                // Any operator ends the parameters, and a pair whose key is not a name is dropped.
                if (isOperator)
                    break; // "ID"
                object value;
                if (!ReadToken(out value, out isOperator))
                    throw new EndOfStreamException();
                ContentName name = key as ContentName;
                if (name != null)
                    parameters[name.Value] = value;
            }
            // a single white-space character follows ID
            if (_pos < _data.Length && IsWhiteSpace(_data[_pos]))
                _pos++;
            int start = _pos;
            int end = -1;
            object length;
            // With a length entry the data is taken by count, clamped to the end of the stream,
            // and reading resumes after the next "EI".
            if ((parameters.TryGetValue("L", out length) || parameters.TryGetValue("Length", out length)) && length is double)
            {
                // A fractional length is truncated, so 10.7 takes 10 bytes.
                end = Math.Min(_data.Length, start + (int)(double)length);
                _pos = end;
                // skip to EI
                while (_pos + 1 < _data.Length && !(_data[_pos] == 'E' && _data[_pos + 1] == 'I'))
                    _pos++;
                _pos = Math.Min(_data.Length, _pos + 2);
            }
            else
            {
                // EI preceded by white space and followed by white space or the end of data
                int i = start;
                while (i + 1 < _data.Length)
                {
                    // Requiring white space before "EI", and white space, a delimiter or the end
                    // after it, keeps those two bytes inside image data from ending it.
                    if (_data[i] == 'E' && _data[i + 1] == 'I' && i > start && IsWhiteSpace(_data[i - 1]) &&
                        (i + 2 >= _data.Length || IsWhiteSpace(_data[i + 2]) || IsDelimiter(_data[i + 2])))
                        break;
                    i++;
                }
                if (i + 1 >= _data.Length)
                    i = _data.Length;
                // The white space before EI is not part of the data: for "ab EI", start is 0, EI
                // is found at 3 and the data is "ab".
                end = i > start ? i - 1 : start;
                _pos = Math.Min(_data.Length, i + 2);
            }
            ContentInlineImage image = new ContentInlineImage();
            image.Parameters = parameters;
            image.Data = new byte[Math.Max(0, end - start)];
            Array.Copy(_data, start, image.Data, 0, image.Data.Length);
            return image;
        }

        void SkipWhiteSpaceAndComments()
        {
            while (_pos < _data.Length)
            {
                byte b = _data[_pos];
                if (IsWhiteSpace(b))
                    _pos++;
                else if (b == '%')
                {
                    while (_pos < _data.Length && _data[_pos] != 10 && _data[_pos] != 13)
                        _pos++;
                }
                else
                    break;
            }
        }

        bool ReadToken(out object value, out bool isOperator)
        {
            isOperator = false;
            value = null;
            SkipWhiteSpaceAndComments();
            if (_pos >= _data.Length)
                return false;
            byte b = _data[_pos];
            switch (b)
            {
                case (byte)'/':
                    _pos++;
                    value = new ContentName(ReadRegularName());
                    return true;

                case (byte)'(':
                    _pos++;
                    value = ReadLiteralString();
                    return true;

                case (byte)'<':
                    // "<<" opens a dictionary; a single "<" opens a hex string.
                    if (_pos + 1 < _data.Length && _data[_pos + 1] == '<')
                    {
                        _pos += 2;
                        value = ReadDictionary();
                        return true;
                    }
                    _pos++;
                    value = ReadHexString();
                    return true;

                case (byte)'[':
                    _pos++;
                    value = ReadArray();
                    return true;

                case (byte)']':
                case (byte)'>':
                case (byte)'{':
                case (byte)'}':
                case (byte)')':
                    _pos++;
                    // ">>" is consumed as one closing mark.
                    if (b == '>' && _pos < _data.Length && _data[_pos] == '>')
                        _pos++;
                    value = EndMark;
                    return true;
            }
            // A number may start with a sign or a dot, as in ".5".
            if (b == '+' || b == '-' || b == '.' || (b >= '0' && b <= '9'))
            {
                value = ReadNumber();
                return true;
            }
            string word = ReadRegularName();
            if (word == "true")
                value = true;
            else if (word == "false")
                value = false;
            else if (word == "null")
                value = null;
            else
            {
                isOperator = true;
                value = word;
            }
            return true;
        }

        string ReadRegularName()
        {
            StringBuilder sb = new StringBuilder();
            while (_pos < _data.Length)
            {
                byte b = _data[_pos];
                if (IsWhiteSpace(b) || IsDelimiter(b))
                    break;
                // A "#" not followed by two hex digits is kept as itself.
                if (b == '#' && _pos + 2 < _data.Length && IsHex(_data[_pos + 1]) && IsHex(_data[_pos + 2]))
                {
                    // Each byte becomes the character of the same value, so names are not decoded
                    // as UTF-8.
                    sb.Append((char)(HexValue(_data[_pos + 1]) * 16 + HexValue(_data[_pos + 2])));
                    _pos += 3;
                    continue;
                }
                sb.Append((char)b);
                _pos++;
            }
            // ReadToken relies on this to consume at least one byte whenever data remains, so the
            // tokenizer always advances.
            if (sb.Length == 0 && _pos < _data.Length)
            {
                // an unexpected delimiter: take it as a one-character word
                sb.Append((char)_data[_pos]);
                _pos++;
            }
            return sb.ToString();
        }

        object ReadNumber()
        {
            int start = _pos;
            _pos++;
            while (_pos < _data.Length)
            {
                byte b = _data[_pos];
                if ((b >= '0' && b <= '9') || b == '.' || b == '-' || b == '+')
                    _pos++;
                else
                    break;
            }
            string text = Encoding.ASCII.GetString(_data, start, _pos - start);
            double result;
            // Invariant culture keeps "." as the decimal separator whatever the machine locale.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                // forms like "--5" or "5-" seen in damaged files: keep the leading valid part
                int len = text.Length;
                // The text is shortened from the end until it parses: "5-" gives 5, "1.2.3" gives
                // 1.2, and "--5" gives 0.
                while (len > 0 && !double.TryParse(text.Substring(0, len), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    len--;
                if (len == 0)
                    result = 0;
            }
            return result;
        }

        byte[] ReadLiteralString()
        {
            List<byte> result = new List<byte>();
            // Balanced unescaped parentheses belong to the string. Only the one that brings depth
            // to zero closes it, and an unclosed string runs to the end of the data.
            int depth = 1;
            while (_pos < _data.Length)
            {
                byte b = _data[_pos++];
                if (b == '(')
                    depth++;
                else if (b == ')')
                {
                    depth--;
                    if (depth == 0)
                        break;
                }
                else if (b == '\\' && _pos < _data.Length)
                {
                    byte e = _data[_pos++];
                    switch (e)
                    {
                        case (byte)'n': result.Add(10); continue;
                        case (byte)'r': result.Add(13); continue;
                        case (byte)'t': result.Add(9); continue;
                        case (byte)'b': result.Add(8); continue;
                        case (byte)'f': result.Add(12); continue;
                        // A backslash before a line end (CR, LF or CR LF) continues the string and
                        // adds nothing.
                        case 13:
                            if (_pos < _data.Length && _data[_pos] == 10)
                                _pos++;
                            continue;
                        case 10:
                            continue;
                    }
                    if (e >= '0' && e <= '7')
                    {
                        int code = e - '0';
                        for (int i = 0; i < 2 && _pos < _data.Length && _data[_pos] >= '0' && _data[_pos] <= '7'; i++)
                            code = code * 8 + (_data[_pos++] - '0');
                        // Up to three octal digits are read. The byte cast keeps the low eight
                        // bits, so \777 (511) gives 255.
                        result.Add((byte)code);
                        continue;
                    }
                    // Other escaped characters, such as \( \) and \\, stand for themselves.
                    result.Add(e);
                    continue;
                }
                result.Add(b);
            }
            return result.ToArray();
        }

        byte[] ReadHexString()
        {
            List<byte> result = new List<byte>();
            int high = -1;
            while (_pos < _data.Length)
            {
                byte b = _data[_pos++];
                if (b == '>')
                    break;
                // White space and other non-hex bytes inside the string are skipped.
                if (!IsHex(b))
                    continue;
                if (high < 0)
                    high = HexValue(b);
                else
                {
                    result.Add((byte)(high * 16 + HexValue(b)));
                    high = -1;
                }
            }
            // An odd final digit is padded with 0, so <ABC> gives AB C0.
            if (high >= 0)
                result.Add((byte)(high * 16));
            return result.ToArray();
        }

        List<object> ReadArray()
        {
            List<object> result = new List<object>();
            while (true)
            {
                object value;
                bool isOperator;
                if (!ReadToken(out value, out isOperator) || value == EndMark)
                    return result;
                // Operators inside an array are dropped.
                if (!isOperator)
                    result.Add(value);
            }
        }

        Dictionary<string, object> ReadDictionary()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            while (true)
            {
                object key;
                bool isOperator;
                if (!ReadToken(out key, out isOperator) || key == EndMark)
                    return result;
                object value;
                if (!ReadToken(out value, out isOperator) || value == EndMark)
                    return result;
                ContentName name = key as ContentName;
                // A later duplicate key overwrites an earlier one.
                if (name != null)
                    result[name.Value] = value;
            }
        }

        static bool IsHex(byte b)
        {
            return (b >= '0' && b <= '9') || (b >= 'a' && b <= 'f') || (b >= 'A' && b <= 'F');
        }

        static int HexValue(byte b)
        {
            if (b >= '0' && b <= '9')
                return b - '0';
            if (b >= 'a' && b <= 'f')
                return b - 'a' + 10;
            return b - 'A' + 10;
        }
    }
}
