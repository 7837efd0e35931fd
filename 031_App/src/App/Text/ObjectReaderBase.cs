using System.Collections.Generic;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    /// <summary>
    /// The lexer of the PDF syntax (ISO 32000-1, 7.2): reads tokens and basic objects from a stream.
    /// </summary>
    internal abstract class ObjectReaderBase
    {
        Stream _stream;

        string _lastToken;

        PdfDocument _document;

        protected ObjectReaderBase(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Gets the stream read.
        /// </summary>
        internal Stream BaseStream
        {
            get { return _stream; }
        }

        /// <summary>
        /// Gets or sets the document the objects read belong to.
        /// </summary>
        internal PdfDocument Document
        {
            get { return _document; }
            set { _document = value; }
        }

        /// <summary>
        /// Gets the last token read (null at the end of the stream).
        /// </summary>
        internal string LastToken
        {
            get { return _lastToken; }
        }

        /// <summary>
        /// Reads the next basic object; null when the next token starts no object.
        /// </summary>
        internal abstract PdfBasicObject ReadBasicObject();

        /// <summary>
        /// Reads the next token; null at the end of the stream.
        /// </summary>
        internal string ReadNextToken()
        {
            _lastToken = ReadToken();
            return _lastToken;
        }

        /// <summary>
        /// Returns the current position.
        /// </summary>
        internal int GetPosition()
        {
            return (int)_stream.Position;
        }

        /// <summary>
        /// Sets the current position.
        /// </summary>
        internal void SetPosition(int position)
        {
            _stream.Position = position;
        }

        /// <summary>
        /// Reads a value: an object, or an indirect reference "n g R".
        /// </summary>
        internal PdfBasicObject ReadValue(bool inArray)
        {
            PdfBasicObject value = ReadBasicObject();
            if (value == null)
            {
                // the keywords of ISO 32000-1, 7.3.2 and 7.3.9
                switch (_lastToken)
                {
                    case "true":
                        return new PdfBoolean(true);
                    case "false":
                        return new PdfBoolean(false);
                    case "null":
                        return PdfNull.Null;
                }
            }
            if (value is PdfIntegerNumber)
            {
                long position = _stream.Position;
                string lastToken = _lastToken;
                string generation = ReadToken();
                if (generation != null && IsUnsignedInteger(generation))
                {
                    string keyword = ReadToken();
                    if (keyword == "R")
                    {
                        _lastToken = keyword;
                        return new PdfIndirectReference(_document, ((PdfIntegerNumber)value).Value, int.Parse(generation));
                    }
                }
                _stream.Position = position;
                _lastToken = lastToken;
            }
            return value;
        }

        internal static bool IsUnsignedInteger(string token)
        {
            if (token.Length == 0)
                return false;
            foreach (char c in token)
                if (c < '0' || c > '9')
                    return false;
            return true;
        }

        internal static bool IsWhiteSpace(int c)
        {
            return c == 0 || c == 9 || c == 10 || c == 12 || c == 13 || c == 32;
        }

        internal static bool IsDelimiter(int c)
        {
            return c == '(' || c == ')' || c == '<' || c == '>' || c == '[' || c == ']' || c == '{' || c == '}' || c == '/' || c == '%';
        }

        internal static int HexValue(int c)
        {
            if (c >= '0' && c <= '9')
                return c - '0';
            if (c >= 'a' && c <= 'f')
                return c - 'a' + 10;
            if (c >= 'A' && c <= 'F')
                return c - 'A' + 10;
            return -1;
        }

        /// <summary>
        /// Skips white space and comments.
        /// </summary>
        internal void SkipWhiteSpace()
        {
            while (true)
            {
                int c = _stream.ReadByte();
                if (c < 0)
                    return;
                if (c == '%')
                {
                    while (c >= 0 && c != '\r' && c != '\n')
                        c = _stream.ReadByte();
                    continue;
                }
                if (!IsWhiteSpace(c))
                {
                    _stream.Position--;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a token: a delimiter ("&lt;&lt;", "&gt;&gt;", "[", "(", "&lt;" ...), a name with its solidus,
        /// or a run of regular characters.
        /// </summary>
        internal string ReadToken()
        {
            SkipWhiteSpace();
            int c = _stream.ReadByte();
            if (c < 0)
                return null;
            if (c == '<' || c == '>')
            {
                int next = _stream.ReadByte();
                if (next == c)
                    return c == '<' ? "<<" : ">>";
                if (next >= 0)
                    _stream.Position--;
                return ((char)c).ToString();
            }
            if (c == '(' || c == ')' || c == '[' || c == ']' || c == '{' || c == '}')
                return ((char)c).ToString();
            StringBuilder token = new StringBuilder();
            token.Append((char)c);
            while (true)
            {
                c = _stream.ReadByte();
                if (c < 0)
                    break;
                if (IsWhiteSpace(c) || IsDelimiter(c))
                {
                    _stream.Position--;
                    break;
                }
                token.Append((char)c);
            }
            return token.ToString();
        }

        /// <summary>
        /// Reads the body of a literal string after its "(" (ISO 32000-1, 7.3.4.2).
        /// </summary>
        internal byte[] ReadLiteralStringBody()
        {
            List<byte> result = new List<byte>();
            int depth = 1;
            while (true)
            {
                int c = _stream.ReadByte();
                if (c < 0)
                    return null;
                if (c == '(')
                    depth++;
                else if (c == ')')
                {
                    depth--;
                    if (depth == 0)
                        return result.ToArray();
                }
                else if (c == '\\')
                {
                    c = _stream.ReadByte();
                    switch (c)
                    {
                        case 'n': result.Add(10); continue;
                        case 'r': result.Add(13); continue;
                        case 't': result.Add(9); continue;
                        case 'b': result.Add(8); continue;
                        case 'f': result.Add(12); continue;
                        case '\r':
                            if (_stream.ReadByte() != '\n')
                                _stream.Position--;
                            continue;
                        case '\n':
                            continue;
                        case -1:
                            return null;
                    }
                    if (c >= '0' && c <= '7')
                    {
                        int value = c - '0';
                        for (int i = 0; i < 2; i++)
                        {
                            int d = _stream.ReadByte();
                            if (d >= '0' && d <= '7')
                                value = value * 8 + d - '0';
                            else
                            {
                                if (d >= 0)
                                    _stream.Position--;
                                break;
                            }
                        }
                        result.Add((byte)value);
                        continue;
                    }
                    result.Add((byte)c);
                    continue;
                }
                else if (c == '\r')
                {
                    // an end of line in a string is read as a line feed
                    if (_stream.ReadByte() != '\n')
                        _stream.Position--;
                    c = '\n';
                }
                result.Add((byte)c);
            }
        }

        /// <summary>
        /// Reads the body of a hexadecimal string after its "&lt;" (ISO 32000-1, 7.3.4.3).
        /// </summary>
        internal byte[] ReadHexStringBody()
        {
            List<byte> result = new List<byte>();
            int high = -1;
            while (true)
            {
                int c = _stream.ReadByte();
                if (c < 0)
                    return null;
                if (c == '>')
                    break;
                if (IsWhiteSpace(c))
                    continue;
                int value = HexValue(c);
                if (value < 0)
                    return null;
                if (high < 0)
                    high = value;
                else
                {
                    result.Add((byte)(high * 16 + value));
                    high = -1;
                }
            }
            if (high >= 0)
                result.Add((byte)(high * 16));
            return result.ToArray();
        }
    }
}
