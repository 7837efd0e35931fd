namespace Pdf.Parsing
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Reads PDF tokens from a stream and writes PDF text and bytes to it. The depth is the
    /// number of tokens read since the last SetPosition; lowering it puts tokens back, so a
    /// failed parse can start again from a saved depth.
    /// </summary>
    internal abstract class PdfTokenizer : PdfSource
    {
        private Stream stream;

        private List<string> tokens = new List<string>();

        /// <summary>
        /// Stream position after each token in the list.
        /// </summary>
        private List<long> ends = new List<long>();

        private long start;

        private int depth;

        private string label;

        internal PdfTokenizer(Stream stream)
        {
            this.stream = stream;
        }

        public override void Dispose()
        {
        }

        internal override long GetPosition()
        {
            // With no tokens read, this is the saved start; otherwise it is the end of the last
            // token taken. For example, after two tokens it is ends[1].
            return depth == 0 ? start : ends[depth - 1];
        }

        internal override void SetPosition(long position)
        {
            // Dropping the cached tokens means a depth saved before this call can no longer be
            // restored.
            tokens.Clear();
            ends.Clear();
            depth = 0;
            start = position;
        }

        /// <summary>
        /// Gets the position where data after the last token begins: one line break (or space)
        /// after the token is passed over.
        /// </summary>
        internal override long GetLength()
        {
            // This moves the stream but not the depth, so token reading is unaffected. For
            // example, a token ending at 100 followed by "\r\n" gives 102, and one followed by
            // "\rX" gives 101.
            long position = GetPosition();
            stream.Position = position;
            int ch = stream.ReadByte();
            if (ch == '\r')
            {
                position++;
                ch = stream.ReadByte();
            }
            if (ch == '\n' || ch == ' ')
            {
                position++;
            }
            return position;
        }

        internal override long GetOffset()
        {
            return stream.Length;
        }

        internal override int GetDepth()
        {
            return depth;
        }

        internal override void SetDepth(int value)
        {
            depth = value;
        }

        internal override string GetLabel()
        {
            return label;
        }

        internal override void SetLabel(string value)
        {
            label = value;
        }

        private static bool IsWhitespace(int ch)
        {
            return ch == 0 || ch == 9 || ch == 10 || ch == 12 || ch == 13 || ch == 32;
        }

        private static bool IsDelimiter(int ch)
        {
            return ch == '(' || ch == ')' || ch == '<' || ch == '>' || ch == '[' || ch == ']' || ch == '{' || ch == '}' || ch == '/' || ch == '%';
        }

        /// <summary>
        /// Passes over white space and comments at the current position.
        /// </summary>
        internal override void SkipWhitespace()
        {
            // This goes through SetPosition, so earlier tokens are dropped and cannot be put back.
            stream.Position = GetPosition();
            SkipWhitespaceAt();
            SetPosition(stream.Position);
        }

        private void SkipWhitespaceAt()
        {
            while (true)
            {
                int ch = stream.ReadByte();
                // A comment runs to the line end; the break that ends it is then taken as white
                // space on the next pass.
                if (ch == '%')
                {
                    while (ch != -1 && ch != '\r' && ch != '\n')
                    {
                        ch = stream.ReadByte();
                    }
                }
                // At the end of the stream the position stays at the end, and ReadToken then
                // returns null.
                if (ch == -1)
                {
                    return;
                }
                if (!IsWhitespace(ch) && ch != '\r' && ch != '\n')
                {
                    // This steps back so the first byte of the next token is read again.
                    stream.Position--;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the next token: a bracket pair, a whole literal or hex string, a name or a run
        /// of regular characters. Returns null at the end of the stream.
        /// </summary>
        internal override string ReadToken()
        {
            // Tokens put back by lowering the depth are replayed from the list without touching
            // the stream.
            if (depth < tokens.Count)
            {
                return tokens[depth++];
            }
            stream.Position = GetPosition();
            SkipWhitespaceAt();
            int ch = stream.ReadByte();
            if (ch == -1)
            {
                return null;
            }
            StringBuilder token = new StringBuilder();
            token.Append((char)ch);
            // "<<" and ">>" become two-character tokens, and a single '>' stands alone.
            if (ch == '<' || ch == '>')
            {
                int next = stream.ReadByte();
                if (next == ch)
                {
                    token.Append((char)next);
                }
                else if (ch == '<')
                {
                    // White space inside a hex string is dropped, and the token always ends with
                    // '>', even when the stream ends first.
                    while (next != -1 && next != '>')
                    {
                        if (!IsWhitespace(next))
                        {
                            token.Append((char)next);
                        }
                        next = stream.ReadByte();
                    }
                    token.Append('>');
                }
                else if (next != -1)
                {
                    stream.Position--;
                }
            }
            else if (ch == '(')
            {
                // Nested parentheses are counted and an escaped byte is copied without being
                // counted. A string cut off by the end of the stream ends the token.
                int level = 1;
                while (level > 0)
                {
                    int next = stream.ReadByte();
                    if (next == -1)
                    {
                        break;
                    }
                    token.Append((char)next);
                    if (next == '\\')
                    {
                        next = stream.ReadByte();
                        if (next != -1)
                        {
                            token.Append((char)next);
                        }
                    }
                    else if (next == '(')
                    {
                        level++;
                    }
                    else if (next == ')')
                    {
                        level--;
                    }
                }
            }
            else if (ch == '/' || !IsDelimiter(ch))
            {
                while (true)
                {
                    int next = stream.ReadByte();
                    if (next == -1)
                    {
                        break;
                    }
                    if (IsWhitespace(next) || IsDelimiter(next))
                    {
                        stream.Position--;
                        break;
                    }
                    token.Append((char)next);
                }
            }
            // A new token is added only when depth equals the list count, so the list stays in
            // stream order.
            tokens.Add(token.ToString());
            ends.Add(stream.Position);
            depth++;
            return token.ToString();
        }

        /// <summary>
        /// Looks at the next token without taking it.
        /// </summary>
        internal override string ReadKeyword()
        {
            string token = ReadToken();
            if (token != null)
            {
                // The token stays in the list, so the next ReadToken returns it again from the
                // cache.
                depth--;
            }
            return token;
        }

        /// <summary>
        /// Reads raw bytes at the current position; null when none are left.
        /// </summary>
        internal override byte[] ReadBytes(int count)
        {
            stream.Position = GetPosition();
            byte[] buffer = new byte[count];
            int read = 0;
            int n;
            while (read < count && (n = stream.Read(buffer, read, count - read)) > 0)
            {
                read += n;
            }
            // A count of 0 gives an empty array, not null; a short read gives a shorter array.
            if (read == 0 && count > 0)
            {
                return null;
            }
            if (read < count)
            {
                System.Array.Resize(ref buffer, read);
            }
            // The cached tokens are dropped, so reading goes on after the bytes.
            SetPosition(stream.Position);
            return buffer;
        }

        internal override void WriteText(string text)
        {
            // Code page 28591 is ISO-8859-1, which gives one byte per character. Characters above
            // 255 go through the encoder's replacement fallback. Writes go to the stream's current
            // position, not GetPosition.
            byte[] bytes = System.Text.Encoding.GetEncoding(28591).GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        internal override void WriteSpace()
        {
            stream.WriteByte((byte)' ');
        }

        internal override void WriteNewline()
        {
            stream.WriteByte((byte)'\n');
        }

        internal override void WriteBytes(byte[] bytes)
        {
            if (bytes != null)
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        internal override void Flush()
        {
            stream.Flush();
        }
    }
}
