using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF string object (ISO 32000-1, 7.3.4): literal or hexadecimal.
    /// </summary>
    public sealed class PdfString : PdfBasicObject
    {
        byte[] _bytes = new byte[0];

        bool _isHexadecimal;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfString"/> class.
        /// </summary>
        public PdfString()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfString"/> class from a text string.
        /// </summary>
        public PdfString(string value)
        {
            ValueAsTextString = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfString"/> class from bytes.
        /// </summary>
        public PdfString(byte[] value)
        {
            _bytes = value ?? new byte[0];
        }

        /// <summary>
        /// Gets or sets the string bytes.
        /// </summary>
        public byte[] ValueAsBytes
        {
            get { return _bytes; }
            set { _bytes = value ?? new byte[0]; }
        }

        /// <summary>
        /// Gets or sets the value as a text string: UTF-16BE with byte order mark, else PDFDocEncoding.
        /// </summary>
        public string ValueAsTextString
        {
            get
            {
                if (_bytes.Length >= 2 && _bytes[0] == 0xFE && _bytes[1] == 0xFF)
                    return Encoding.BigEndianUnicode.GetString(_bytes, 2, _bytes.Length - 2);
                if (_bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF)
                    return Encoding.UTF8.GetString(_bytes, 3, _bytes.Length - 3);
                char[] text = new char[_bytes.Length];
                for (int i = 0; i < text.Length; i++)
                    text[i] = PdfDocEncodingDecodeTable[_bytes[i]];
                return new string(text);
            }
            set
            {
                if (value == null)
                    value = string.Empty;
                if (PdfDocEncoding.CanEncode(value))
                {
                    _bytes = PdfObjectWriter.Latin1.GetBytes(PdfDocEncoding.EncodeToByteString(value));
                }
                else
                {
                    byte[] text = Encoding.BigEndianUnicode.GetBytes(value);
                    _bytes = new byte[text.Length + 2];
                    _bytes[0] = 0xFE;
                    _bytes[1] = 0xFF;
                    Array.Copy(text, 0, _bytes, 2, text.Length);
                }
            }
        }

        static char[] _pdfDocEncodingDecodeTable;

        /// <summary>
        /// Gets the characters of the PDFDocEncoding bytes, taken from the encoding direction of
        /// <see cref="PdfDocEncoding"/>; a byte no character maps to stands for itself.
        /// </summary>
        static char[] PdfDocEncodingDecodeTable
        {
            get
            {
                if (_pdfDocEncodingDecodeTable == null)
                {
                    char[] table = new char[256];
                    bool[] found = new bool[256];
                    for (int c = 0; c <= 0xFFFF; c++)
                    {
                        string text = ((char)c).ToString();
                        if (c >= 0xD800 && c <= 0xDFFF || !PdfDocEncoding.CanEncode(text))
                            continue;
                        int b = PdfDocEncoding.EncodeToByteString(text)[0] & 0xFF;
                        if (!found[b])
                        {
                            table[b] = (char)c;
                            found[b] = true;
                        }
                    }
                    for (int b = 0; b < 256; b++)
                        if (!found[b])
                            table[b] = (char)b;
                    _pdfDocEncodingDecodeTable = table;
                }
                return _pdfDocEncodingDecodeTable;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the string is written in hexadecimal form.
        /// </summary>
        public bool IsHexadecimal
        {
            get { return _isHexadecimal; }
            set { _isHexadecimal = value; }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.String; }
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            if (parser.LastToken == "(")
            {
                _bytes = parser.ReadLiteralStringBody();
                _isHexadecimal = false;
                return _bytes != null;
            }
            if (parser.LastToken == "<")
            {
                _bytes = parser.ReadHexStringBody();
                _isHexadecimal = true;
                return _bytes != null;
            }
            return false;
        }

        internal override void Write(PdfObjectWriter writer)
        {
            byte[] bytes = writer.EncryptString(_bytes);
            if (_isHexadecimal)
            {
                StringBuilder text = new StringBuilder("<");
                foreach (byte b in bytes)
                    text.Append(b.ToString("X2"));
                text.Append('>');
                writer.WriteToken(text.ToString());
                return;
            }
            List<byte> result = new List<byte>(bytes.Length + 2);
            result.Add((byte)'(');
            foreach (byte b in bytes)
            {
                switch (b)
                {
                    case (byte)'(':
                    case (byte)')':
                    case (byte)'\\':
                        result.Add((byte)'\\');
                        result.Add(b);
                        break;
                    case (byte)'\r':
                        result.Add((byte)'\\');
                        result.Add((byte)'r');
                        break;
                    case (byte)'\n':
                        result.Add((byte)'\\');
                        result.Add((byte)'n');
                        break;
                    default:
                        result.Add(b);
                        break;
                }
            }
            result.Add((byte)')');
            writer.WriteDelimited(result.ToArray());
        }
    }
}
