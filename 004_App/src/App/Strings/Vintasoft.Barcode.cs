/*
 * Resolves PDF objects into color-space and image wrappers, splits a byte stream into tokens line
 * by line, converts device color components to System.Drawing colors, exposes a list of PDF
 * objects resolved on first access, and runs a batch of scan steps on a thread with a completion
 * signal. ColorSpaceResolver plugs into ObjectList through ObjectResolver.Resolve. The list keeps
 * one empty slot per entry and calls the resolver the first time an index is read. TokenReader
 * keeps a byte buffer, a token list and a token cursor, and seeking, offsets and terminator
 * handling must keep all three in step. The DeviceColorSpace subclasses share static helpers that
 * scale 0–1 floats to bytes.
 */
namespace App.Strings
{
    /// <summary>
    /// Resolver handed to ObjectList. It turns an entry that is a gq into an ImageBase subclass
    /// chosen by a kind, which is read from the object's dictionary when the caller does not supply
    /// it.
    /// </summary>
    internal class ColorSpaceResolver : ObjectResolver
    {
        /// <summary>
        /// Builds the wrapper for obj and picks the subclass from kind. The document is asked first
        /// whether it already holds one for obj.
        /// </summary>
        internal static ImageBase CreateColorSpace(PdfDocument document, gq obj, PdfResourceKind kind)
        {
            // When document.buf(obj) is true, the object returned by ejk is reused and no new
            // wrapper is built. The cast throws InvalidCastException if that object is not an
            // ImageBase.
            if (document.buf(obj))
            {
                return (ImageBase)document.ejk(obj);
            }
            ImageBase result = null;
            PdfResourceKind resourceKind = kind;
            // Image, Form and ICCProfile map to their own subclasses. Every other kind, including
            // values not listed here, falls back to a plain ImageBase that is given the kind.
            // Example: kind Form yields an ImageAlias.
            switch (resourceKind)
            {
                case PdfResourceKind.Image:
                    result = new ImageObject(document, obj);
                    break;

                case PdfResourceKind.Form:
                    result = new ImageAlias(document, obj);
                    break;

                case PdfResourceKind.ICCProfile:
                    result = new IccColorSpace(document, obj);
                    break;

                default:
                    result = new ImageBase(document, obj, kind);
                    break;
            }
            // The new wrapper is passed to the document with buf(obj, result) before it is
            // returned, so the caller gets the same instance that was handed to the document for
            // obj.
            document.buf(obj, result);
            return result;
        }

        /// <summary>
        /// Used when the kind is not known. It reads the TypeKey entry of the object's dictionary,
        /// converts it with ImageBase.va, and then delegates to CreateColorSpace.
        /// </summary>
        internal static ImageBase CreateColorSpaceFromObject(PdfDocument document, gq obj)
        {
            // This check comes before the dictionary is loaded, so an object the document already
            // holds needs no lookup of its type.
            if (document.buf(obj))
            {
                return (ImageBase)document.ejk(obj);
            }
            gw dictionary = document.ejl(obj).chh();
            return CreateColorSpace(document, obj, ImageBase.va(dictionary.cia(PdfNameTable.TypeKey)));
        }

        /// <summary>
        /// Only gq values are accepted. Any other value, null included, raises ArgumentException.
        /// The owner argument is not used.
        /// </summary>
        internal override PdfObjectBase Resolve(PdfDocument document, gk value, PdfObjectBase owner)
        {
            gk item = value;
            if (item is gq)
            {
                return CreateColorSpaceFromObject(document, (gq)item);
            }
            throw new System.ArgumentException();
        }

        public ColorSpaceResolver()
        {
        }
    }

    /// <summary>
    /// Splits a stream into string tokens one line at a time. Tokens are kept in a list with a
    /// cursor, so callers can peek, read, move back within the list, or drop what they have
    /// consumed.
    /// </summary>
    internal abstract class TokenReader : gm
    {
        private const byte CarriageReturn = 13;

        private const byte LineFeed = 10;

        private const byte NullByte = 0;

        private const byte Tab = 9;

        /// <summary>
        /// Holds one single-character string for each code 0–255. The table is built once in the
        /// static constructor, so one-character tokens reuse the same instances.
        /// </summary>
        private static string[] charStrings;

        private readonly string crString = '\r'.ToString();

        private readonly string lfString = '\n'.ToString();

        private readonly string crlfString = '\r'.ToString() + '\n'.ToString();

        private System.IO.Stream stream;

        /// <summary>
        /// Read-ahead buffer. bufferPosition is the next unread byte and bufferLength is the count
        /// of valid bytes from the last Read. Bytes between the two have left the stream but have
        /// not yet been consumed.
        /// </summary>
        private byte[] buffer = new byte[2048];

        /// <summary>
        /// Cursor into tokens. It equals tokens.Count when every buffered token has been read.
        /// </summary>
        private int tokenIndex;

        private int bufferLength;

        private int bufferPosition;

        private System.Collections.Generic.List<string> tokens = new System.Collections.Generic.List<string>(256);

        /// <summary>
        /// When set, Tokenize stops at this token and moves the stream back to the token's first
        /// byte, and '(' is no longer parsed as the start of a literal.
        /// </summary>
        private string terminator;

        /// <summary>
        /// Reused across calls to assemble a parenthesized token that contains escapes or spans
        /// several lines.
        /// </summary>
        private System.Text.StringBuilder builder = new System.Text.StringBuilder();

        static TokenReader()
        {
            charStrings = new string[256];
            for (int i = 0; i < charStrings.Length; i++)
            {
                charStrings[i] = ((char)i).ToString();
            }
        }

        internal TokenReader(System.IO.Stream stream)
        {
            this.stream = stream;
        }

        internal override long GetPosition()
        {
            return stream.Position;
        }

        /// <summary>
        /// Seeking invalidates both the buffered bytes and the tokens, so all are cleared before
        /// the stream moves. Without this, tokens and bytes from the old position would still be
        /// returned.
        /// </summary>
        internal override void SetPosition(long position)
        {
            tokens.Clear();
            bufferLength = 0;
            bufferPosition = 0;
            tokenIndex = 0;
            stream.Position = position;
        }

        internal override long GetLength()
        {
            return stream.Length;
        }

        internal override int GetTokenIndex()
        {
            return tokenIndex;
        }

        /// <summary>
        /// Lets the cursor move back to a token still held in the list. An index at or past
        /// tokens.Count throws, unless it equals the current index.
        /// </summary>
        internal override void SetTokenIndex(int index)
        {
            if (tokenIndex != index)
            {
                if (index >= tokens.Count)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
                tokenIndex = index;
            }
        }

        /// <summary>
        /// Removes the tokens before the cursor so the list does not keep growing while parsing.
        /// Any index obtained earlier from GetTokenIndex no longer refers to the same token
        /// afterwards.
        /// </summary>
        internal override void DiscardConsumed()
        {
            tokens.RemoveRange(0, tokenIndex);
            tokenIndex = 0;
        }

        /// <summary>
        /// The cursor advances even when PeekToken returns null at the end of the stream.
        /// </summary>
        internal override string ReadToken()
        {
            string result = PeekToken();
            tokenIndex++;
            return result;
        }

        /// <summary>
        /// When the cursor has run past the buffered tokens, one more line is tokenized. A null
        /// result means the stream gave no further tokens.
        /// </summary>
        internal override string PeekToken()
        {
            if (tokenIndex >= tokens.Count)
            {
                Tokenize();
                // Tokenize can add nothing, for example at the end of the stream, so the count is
                // checked again.
                if (tokenIndex >= tokens.Count)
                {
                    return null;
                }
            }
            return tokens[tokenIndex];
        }

        /// <summary>
        /// Read may return fewer bytes than the buffer holds. Every caller treats a bufferLength of
        /// 0 as the end of the stream.
        /// </summary>
        private void FillBuffer()
        {
            bufferPosition = 0;
            bufferLength = stream.Read(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Joins the chunks of one line that were collected across buffer refills. totalLength is
        /// the sum of the chunk lengths, as ReadLine computes it.
        /// </summary>
        private byte[] Concat(System.Collections.Generic.List<byte[]> chunks, int totalLength)
        {
            byte[] result = new byte[totalLength];
            int offset = 0;
            for (int i = 0; i < chunks.Count; i++)
            {
                System.Array.Copy(chunks[i], 0, result, offset, chunks[i].Length);
                offset += chunks[i].Length;
            }
            return result;
        }

        private byte[] CopyRange(byte[] source, int offset, int count)
        {
            byte[] result = new byte[count];
            System.Array.Copy(source, offset, result, 0, count);
            return result;
        }

        /// <summary>
        /// Moves past the rest of the current line without building a string and returns how many
        /// non-line-end bytes it passed over. Empty lines are stepped over until a line with
        /// content ends or the stream runs out.
        /// </summary>
        private int SkipLine()
        {
            int start = bufferPosition;
            int skipped = 0;
            int length = 0;
            while (true)
            {
                // At the end of the buffer, the bytes scanned so far are counted before the
                // refill, because start is reset to 0 for the new buffer contents.
                if (bufferPosition >= bufferLength)
                {
                    if (bufferPosition - start > 0)
                    {
                        length = bufferPosition - start;
                        if (length > 0)
                        {
                            skipped += length;
                        }
                    }
                    start = 0;
                    FillBuffer();
                    if (bufferLength == 0)
                    {
                        break;
                    }
                }
                while (bufferPosition < bufferLength)
                {
                    byte b = buffer[bufferPosition++];
                    switch (b)
                    {
                        case 13:
                        case 10:
                            {
                                length = bufferPosition - start - 1;
                                if (length > 0)
                                {
                                    skipped += length;
                                }
                                // A CR followed by LF is consumed as one line end. The check looks
                                // only inside the current buffer, so a CRLF split across a refill
                                // leaves the LF for the next scan, where it ends an empty line
                                // that is skipped.
                                if (bufferPosition < bufferLength)
                                {
                                    b = buffer[bufferPosition];
                                    if (b == 10)
                                    {
                                        bufferPosition++;
                                    }
                                }
                                if (skipped > 0)
                                {
                                    return skipped;
                                }
                                start = bufferPosition;
                                break;
                            }
                    }
                }
            }
            return skipped;
        }

        /// <summary>
        /// Returns the next non-empty line without its line end, converting the bytes with gz.cih.
        /// lineEnd reports which ending closed it: CR, LF or CRLF. It returns null only when the
        /// stream ends before any byte is collected, and a final line without an ending is still
        /// returned.
        /// </summary>
        private string ReadLine(out string lineEnd)
        {
            lineEnd = null;
            // Chunks are needed because a line may span several refills, and each refill
            // overwrites buffer.
            System.Collections.Generic.List<byte[]> chunks = new System.Collections.Generic.List<byte[]>(1);
            int start = bufferPosition;
            int totalLength = 0;
            int length = 0;
            while (true)
            {
                if (bufferPosition >= bufferLength)
                {
                    if (bufferPosition - start > 0)
                    {
                        length = bufferPosition - start;
                        if (length > 0)
                        {
                            totalLength += length;
                            chunks.Add(CopyRange(buffer, start, length));
                        }
                    }
                    start = 0;
                    FillBuffer();
                    if (bufferLength == 0)
                    {
                        if (chunks.Count == 0)
                        {
                            return null;
                        }
                        return gz.cih(Concat(chunks, totalLength));
                    }
                }
                while (bufferPosition < bufferLength)
                {
                    byte b = buffer[bufferPosition++];
                    if (b == 13 || b == 10)
                    {
                        if (b == 13)
                        {
                            lineEnd = crString;
                        }
                        else
                        {
                            lineEnd = lfString;
                        }
                        // Example: buffer "ab\r\n" with start 0. After '\r' is read,
                        // bufferPosition is 3, so length is 3 - 0 - 1 = 2, which covers "ab".
                        length = bufferPosition - start - 1;
                        if (length > 0)
                        {
                            totalLength += length;
                            chunks.Add(CopyRange(buffer, start, length));
                        }
                        if (bufferPosition < bufferLength)
                        {
                            b = buffer[bufferPosition];
                            if (b == 10)
                            {
                                lineEnd = crlfString;
                                bufferPosition++;
                            }
                        }
                        // An empty line adds no chunk, so scanning goes on with the next line
                        // instead of returning an empty string.
                        if (chunks.Count > 0)
                        {
                            return gz.cih(Concat(chunks, totalLength));
                        }
                        start = bufferPosition;
                    }
                }
            }
        }

        /// <summary>
        /// Codes below 256 come from the shared charStrings table. Any other code allocates a new
        /// string.
        /// </summary>
        private string CharToString(char c)
        {
            if (c >= '\u0100')
            {
                return c.ToString();
            }
            return charStrings[c];
        }

        /// <summary>
        /// Advances past any run of CR and LF bytes, refilling as needed, so the offset taken next
        /// points at the first byte of real content.
        /// </summary>
        private void SkipLineEnds()
        {
            while (true)
            {
                if (bufferPosition >= bufferLength)
                {
                    FillBuffer();
                    if (bufferLength == 0)
                    {
                        return;
                    }
                }
                byte b = buffer[bufferPosition];
                if (b != CarriageReturn && b != LineFeed)
                {
                    return;
                }
                bufferPosition++;
            }
        }

        internal override string GetTerminator()
        {
            return terminator;
        }

        internal override void SetTerminator(string value)
        {
            terminator = value;
        }

        /// <summary>
        /// Reads one line and appends its tokens. Spaces and tabs separate tokens, each of / &lt;
        /// &gt; [ ] { } becomes its own token, '%' ends the line, and '(' starts a
        /// balanced-parenthesis token when no terminator is set. Example: "/Type /Page" gives "/",
        /// "Type", "/", "Page".
        /// </summary>
        private void Tokenize()
        {
            long lineOffset = 0L;
            // With a terminator set, the line's starting offset is recorded so the stream can
            // later be moved back to the terminator. Line ends are skipped first so that this
            // offset is the line's first byte.
            if (terminator != null)
            {
                SkipLineEnds();
                lineOffset = GetStreamOffset();
            }
            string lineEnd;
            string line = ReadLine(out lineEnd);
            if (line == null)
            {
                return;
            }
            int index = 0;
            int tokenStart = 0;
            int tokenLength = 0;
            while (index < line.Length)
            {
                char c = line[index++];
                switch (c)
                {
                    case '\t':
                    case ' ':
                        {
                            if (tokenLength > 0)
                            {
                                if (tokenLength > 1)
                                {
                                    string token = line.Substring(tokenStart, tokenLength);
                                    tokens.Add(token);
                                    if (token == terminator)
                                    {
                                        bufferLength = 0;
                                        bufferPosition = 0;
                                        // At the terminator, the buffer is dropped and the stream
                                        // is set to lineOffset plus the token's position in the
                                        // line. Reading then resumes at the terminator itself
                                        // rather than in buffered data. The terminator token stays
                                        // in the list.
                                        stream.Position = lineOffset + tokenStart;
                                        return;
                                    }
                                }
                                else
                                {
                                    // A single-character token reuses the cached string.
                                    tokens.Add(CharToString(line[tokenStart]));
                                }
                                tokenLength = 0;
                            }
                            tokenStart = index;
                            break;
                        }
                    // Starts a comment. A pending token is kept and the rest of the line is
                    // ignored. When that leaves no unread token, the next line is tokenized at
                    // once, so PeekToken does not return null for a comment-only line.
                    case '%':
                        {
                            if (tokenLength > 0)
                            {
                                tokens.Add(line.Substring(tokenStart, tokenLength));
                                return;
                            }
                            if (tokens.Count == GetTokenIndex())
                            {
                                Tokenize();
                            }
                            return;
                        }
                    case '(':
                        {
                            if (tokenLength > 0)
                            {
                                if (tokenLength > 1)
                                {
                                    tokens.Add(line.Substring(tokenStart, tokenLength));
                                }
                                else
                                {
                                    tokens.Add(CharToString(line[tokenStart]));
                                }
                                tokenLength = 0;
                            }
                            tokenStart = index;
                            // Without a terminator, the whole literal from '(' to its matching ')'
                            // becomes one token, parentheses included. Example: "(a(b)c)" moves
                            // depth 1, 2, 1, 0. A backslash and the character after it are copied
                            // as they stand, so an escaped parenthesis does not change depth.
                            if (terminator == null)
                            {
                                tokenLength = 1;
                                tokenStart = index - 1;
                                int depth = 1;
                                builder.Length = 0;
                                while (depth != 0)
                                {
                                    // A literal that runs past the line end continues on the next
                                    // line. The ending reported by ReadLine is appended, so the
                                    // token keeps CR, LF or CRLF. If the stream ends first,
                                    // nothing is added for the literal.
                                    if (index >= line.Length)
                                    {
                                        builder.Append(line.Substring(tokenStart, tokenLength));
                                        builder.Append(lineEnd);
                                        line = ReadLine(out lineEnd);
                                        if (line == null)
                                        {
                                            return;
                                        }
                                        index = 0;
                                        tokenStart = 0;
                                        tokenLength = 0;
                                    }
                                    char next = line[index++];
                                    tokenLength++;
                                    if (next == '\\')
                                    {
                                        builder.Append(line.Substring(tokenStart, tokenLength));
                                        tokenLength = 0;
                                        // A backslash at the very end of the line has nothing
                                        // after it on this line to copy.
                                        if (index < line.Length)
                                        {
                                            builder.Append(line[index++]);
                                        }
                                        tokenStart = index;
                                    }
                                    else if (next == '(')
                                    {
                                        depth++;
                                    }
                                    else if (next == ')')
                                    {
                                        depth--;
                                    }
                                }
                                if (tokenLength > 0)
                                {
                                    builder.Append(line.Substring(tokenStart, tokenLength));
                                }
                                tokens.Add(builder.ToString());
                                tokenStart = index;
                                tokenLength = 0;
                            }
                            break;
                        }
                    case '/':
                    case '<':
                    case '>':
                    case '[':
                    case ']':
                    case '{':
                    case '}':
                        {
                            if (tokenLength > 0)
                            {
                                if (tokenLength > 1)
                                {
                                    tokens.Add(line.Substring(tokenStart, tokenLength));
                                }
                                else
                                {
                                    tokens.Add(CharToString(line[tokenStart]));
                                }
                                tokenLength = 0;
                            }
                            tokenStart = index;
                            // Here c is one of the ASCII delimiters, so (byte)c indexes its cached
                            // string.
                            tokens.Add(charStrings[(byte)c]);
                            break;
                        }
                    default:
                        tokenLength++;
                        break;
                }
            }
            // Flushes the last token of the line, with the same terminator check used for
            // space-separated tokens.
            if (tokenLength > 0)
            {
                if (tokenLength > 1)
                {
                    string lastToken = line.Substring(tokenStart, tokenLength);
                    tokens.Add(lastToken);
                    if (lastToken == terminator)
                    {
                        bufferLength = 0;
                        bufferPosition = 0;
                        stream.Position = lineOffset + tokenStart;
                        return;
                    }
                }
                else
                {
                    tokens.Add(CharToString(line[tokenStart]));
                }
            }
            else if (tokens.Count == GetTokenIndex())
            {
                // A line that produced no new unread token, such as one with only spaces, leads
                // straight to the next line.
                Tokenize();
            }
        }

        /// <summary>
        /// Reads from the stream directly and bypasses buffer, so bytes already pulled into buffer
        /// are not seen. A short read returns null rather than a partial array.
        /// </summary>
        internal override byte[] ReadBytes(int count)
        {
            byte[] result = new byte[count];
            if (stream.Read(result, 0, count) != count)
            {
                return null;
            }
            return result;
        }

        internal override long GetStreamOffset()
        {
            // Gives the offset of the next unconsumed byte: the stream position minus the bytes
            // still buffered. Example: after a 2048-byte fill from position 0 with 100 bytes
            // consumed, 2048 - (2048 - 100) = 100.
            return stream.Position - (bufferLength - bufferPosition);
        }

        internal override void Flush()
        {
            stream.Flush();
        }

        /// <summary>
        /// If every token has been read, the rest of the current line is skipped in the byte
        /// buffer. Otherwise only the tokens are dropped, and the buffer is left as it is.
        /// </summary>
        internal override void DiscardTokens()
        {
            if (tokenIndex >= tokens.Count)
            {
                SkipLine();
            }
            else
            {
                tokens.Clear();
                tokenIndex = 0;
            }
        }
    }

    /// <summary>
    /// Base for the device color spaces. The constructor accepts only DeviceCMYK, DeviceGray or
    /// DeviceRGB and throws ArgumentException for any other type.
    /// </summary>
    internal abstract class DeviceColorSpace : PaletteMapper
    {
        private PdfColorSpace sourceType;

        internal DeviceColorSpace(PdfColorSpace type)
        {
            sourceType = type;
            switch (type)
            {
                case PdfColorSpace.DeviceCMYK:
                case PdfColorSpace.DeviceGray:
                case PdfColorSpace.DeviceRGB:
                    cug = new gu(PdfLoader.cry(sourceType));
                    break;

                default:
                    throw new System.ArgumentException();
            }
        }

        internal override PdfColorSpace GetSourceType()
        {
            return sourceType;
        }

        /// <summary>
        /// Converts four CMYK components to RGB. Black is added to each of C, M and Y, each sum is
        /// clamped at 1, and the result is inverted. Example: C 0.2, M 0, Y 0.5, K 0.3 gives R 0.5,
        /// G 0.7, B 0.2, then bytes 127, 178, 51.
        /// </summary>
        internal static System.Drawing.Color ToColorFromRgbArray(float[] components)
        {
            float black = components[3];
            return ToRgbColor(1f - System.Math.Min(1f, components[0] + black), 1f - System.Math.Min(1f, components[1] + black), 1f - System.Math.Min(1f, components[2] + black));
        }

        /// <summary>
        /// Byte version of the same conversion for one pixel, written in blue, green, red order
        /// from Y, M, then C. Example: C 100, M 0, Y 200, K 100 gives B 0, G 155, R 55.
        /// </summary>
        internal static void InvertCmykPixels(byte[] source, int sourceIndex, byte[] target, int targetIndex)
        {
            byte black = source[sourceIndex + 3];
            target[targetIndex] = (byte)(255 - System.Math.Min(255, source[sourceIndex + 2] + black));
            target[targetIndex + 1] = (byte)(255 - System.Math.Min(255, source[sourceIndex + 1] + black));
            target[targetIndex + 2] = (byte)(255 - System.Math.Min(255, source[sourceIndex] + black));
        }

        /// <summary>
        /// Expects gray in 0–1. The cast truncates, so 0.5 gives 127.
        /// </summary>
        internal static System.Drawing.Color ToGrayColor(float gray)
        {
            byte b = (byte)(gray * 255f);
            return System.Drawing.Color.FromArgb(b, b, b);
        }

        internal static System.Drawing.Color ToGrayColorFromArray(float[] components)
        {
            return ToGrayColor(components[0]);
        }

        /// <summary>
        /// Each channel is scaled and truncated on its own. FromArgb with three arguments makes the
        /// color fully opaque.
        /// </summary>
        internal static System.Drawing.Color ToRgbColor(float red, float green, float blue)
        {
            byte r = (byte)(red * 255f);
            byte g = (byte)(green * 255f);
            byte b = (byte)(blue * 255f);
            return System.Drawing.Color.FromArgb(r, g, b);
        }

        internal static System.Drawing.Color ToRgbColorFromArray(float[] components)
        {
            return ToRgbColor(components[0], components[1], components[2]);
        }
    }

    internal partial class AlternateColorSpace : PaletteMapper
    {
        private PaletteMapper alternate;

        private IccColorSpace iccProfile;

        internal AlternateColorSpace(PdfDocument document, gk value)
            : base(document, value)
        {
            // The alternate mapper is fetched once, at construction.
            alternate = cwq().cwt();
        }

        /// <summary>
        /// Maps through the object returned by cwp(), not through the alternate field.
        /// </summary>
        internal override System.Drawing.Color MapColor(float[] components)
        {
            return cwp().MapColor(components);
        }
    }

    /// <summary>
    /// ImageBase subclass that ColorSpaceResolver builds for the ICCProfile kind.
    /// </summary>
    internal class IccColorSpace : ImageBase
    {
        private PaletteMapper alternateSpace;

        internal IccColorSpace(PdfDocument document, gq obj)
            : base(document, obj)
        {
        }
    }

    internal sealed class DeviceRgbColorSpace : DeviceColorSpace
    {
        private static float[] defaultComponents = new float[3];

        internal DeviceRgbColorSpace()
            : base(PdfColorSpace.DeviceRGB)
        {
        }

        /// <summary>
        /// Reads the first three components as red, green and blue.
        /// </summary>
        internal override System.Drawing.Color MapColor(float[] components)
        {
            return ToRgbColorFromArray(components);
        }
    }

    /// <summary>
    /// Single-component space. GetThresholds returns one static array, so every caller gets the
    /// same instance.
    /// </summary>
    internal sealed class DeviceGrayColorSpace : DeviceColorSpace
    {
        private static float[] thresholds = new float[1];

        internal DeviceGrayColorSpace()
            : base(PdfColorSpace.DeviceGray)
        {
        }

        internal override int GetEntryCount()
        {
            return 1;
        }

        internal override float[] GetThresholds()
        {
            return thresholds;
        }

        internal override System.Drawing.Color MapColor(float[] components)
        {
            return ToGrayColorFromArray(components);
        }
    }

    internal sealed class DeviceCmykColorSpace : DeviceColorSpace
    {
        private static float[] defaultComponents = new float[4]
        {
            0f,
            0f,
            0f,
            1f
        };

        internal DeviceCmykColorSpace()
            : base(PdfColorSpace.DeviceCMYK)
        {
        }

        internal override System.Drawing.Color MapColor(float[] components)
        {
            // Goes through ToColorFromRgbArray, which performs the CMYK-to-RGB conversion and
            // reads four components.
            return ToColorFromRgbArray(components);
        }
    }

    internal abstract class DefaultResolver : ObjectResolver
    {
        public DefaultResolver()
        {
        }
    }

    /// <summary>
    /// Turns a raw entry into a PdfObjectBase. ObjectList calls Resolve with itself as the owner
    /// the first time an index is read.
    /// </summary>
    internal abstract class ObjectResolver
    {
        internal abstract PdfObjectBase Resolve(PdfDocument document, gk value, PdfObjectBase owner);

        protected ObjectResolver()
        {
        }
    }

    /// <summary>
    /// Fallback mapper that reports DeviceRGB with one component and maps any input to opaque
    /// black, ignoring the components.
    /// </summary>
    internal class PlaceholderColorSpace : PaletteMapper
    {
        private static float[] thresholds = new float[1];

        internal PlaceholderColorSpace(PdfDocument document, gk value)
            : base(document, value)
        {
        }

        internal override float[] GetThresholds()
        {
            return thresholds;
        }

        internal override int GetEntryCount()
        {
            return 1;
        }

        internal override PdfColorSpace GetSourceType()
        {
            return PdfColorSpace.DeviceRGB;
        }

        internal override System.Drawing.Color MapColor(float[] components)
        {
            return System.Drawing.Color.FromArgb(255, 0, 0, 0);
        }
    }

    /// <summary>
    /// List view over entries that resolves each one on first access through resolver and keeps the
    /// result. Insert, Add, Remove, RemoveAt, Clear and the indexer setter throw
    /// NotSupportedException.
    /// </summary>
    internal class ObjectList<T> : PdfObjectBase, System.Collections.Generic.IList<T>, System.Collections.Generic.ICollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable where T : PdfObjectBase
    {
        private System.Collections.Generic.List<T> items;

        private ObjectResolver resolver;

        internal ObjectList(PdfDocument document, gq obj, PdfObjectBase owner, ObjectResolver resolver)
            : base(document, owner, obj)
        {
            items = new System.Collections.Generic.List<T>();
            this.resolver = resolver;
            // Sizes items to Count with null slots, so every valid index has a slot before any
            // lookup.
            InitializeSlots();
        }

        internal ObjectList(PdfDocument document, gk value, PdfObjectBase owner, ObjectResolver resolver)
            : base(document, owner, null)
        {
            items = new System.Collections.Generic.List<T>();
            this.resolver = resolver;
            // A gq is stored as reference, and any other value is kept in cug.
            if (value is gq)
            {
                reference = (gq)value;
            }
            else
            {
                cug = value;
            }
            InitializeSlots();
        }

        /// <summary>
        /// Resolves every slot, so enumeration and copying see resolved objects rather than empty
        /// slots.
        /// </summary>
        private void LoadAll()
        {
            for (int i = 0; i < Count; i++)
            {
                GetAt(i);
            }
        }

        private void InitializeSlots()
        {
            for (int i = 0; i < Count; i++)
            {
                items.Add(default(T));
            }
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            throw new System.NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// An index out of range returns default rather than throwing. An empty slot is filled by
        /// calling resolver.Resolve with the entry from cuj().cfw(index) and this list as owner.
        /// The result is stored, so a non-null result is resolved only once.
        /// </summary>
        private T GetAt(int index)
        {
            if (index >= 0 && index < Count)
            {
                T item = items[index];
                if (item != null)
                {
                    return items[index];
                }
                T resolved = (T)resolver.Resolve(cuj(), cuj().cfw(index), this);
                items[index] = resolved;
                return resolved;
            }
            return default(T);
        }

        public T this[int index]
        {
            get
            {
                return GetAt(index);
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public void Add(T item)
        {
            throw new System.NotSupportedException();
        }

        public void Clear()
        {
            throw new System.NotSupportedException();
        }

        internal T[] ToArray()
        {
            LoadAll();
            return items.ToArray();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            LoadAll();
            items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                // Count comes from cuj().cfx() rather than from items, and InitializeSlots uses it
                // to size items.
                return cuj().cfx();
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(T item)
        {
            throw new System.NotSupportedException();
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            LoadAll();
            return items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            LoadAll();
            return items.GetEnumerator();
        }
    }

    internal abstract class NullResolver : ObjectResolver
    {
        public NullResolver()
        {
        }
    }

    /// <summary>
    /// Page-tree node that keeps the parent PageNode passed to it.
    /// </summary>
    internal class PageNode : PdfObjectBase
    {
        private int objectIndex;

        private PageNode parent;

        private ObjectReference pageReference;

        private ObjectList<PdfObjectBase> kids;

        private int kidCount;

        internal PageNode(PdfDocument document, gq obj, PageNode parent)
            : base(document, document.buf(), obj)
        {
            this.parent = parent;
        }

        internal int GetObjectIndex()
        {
            return objectIndex;
        }
    }

    /// <summary>
    /// Runs a chosen subset of ScanStep objects and lets another thread wait for them. RunBlocks
    /// executes the selected steps in order and then signals, and WaitForBlocks blocks until that
    /// signal.
    /// </summary>
    internal class WorkerGroup
    {
        private ScanStep[] steps;

        private int[] stepIndices;

        private bool completed;

        private System.Threading.EventWaitHandle completedEvent;

        /// <summary>
        /// stepIndices selects which entries of steps this group runs. Steps not listed there are
        /// not run by this group.
        /// </summary>
        internal WorkerGroup(ScanStep[] steps, int[] stepIndices)
        {
            this.steps = steps;
            this.stepIndices = stepIndices;
            // AutoReset means each Set releases one WaitOne and then resets. The completed flag
            // lets a caller arriving later return without waiting on a signal that is already used
            // up.
            completedEvent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
        }

        internal void RunBlocks()
        {
            // Names whichever thread calls RunBlocks.
            System.Threading.Thread.CurrentThread.Name = ScanConstants.BannerText;
            for (int i = 0; i < stepIndices.Length; i++)
            {
                steps[stepIndices[i]].Execute();
            }
            // completed is set before the event is signalled, so a waiter arriving after the
            // signal sees the flag and skips WaitOne.
            completed = true;
            completedEvent.Set();
        }

        /// <summary>
        /// Returns at once if RunBlocks has finished. Otherwise it waits for the event, which
        /// releases one waiter per Set.
        /// </summary>
        internal void WaitForBlocks()
        {
            if (!completed)
            {
                completedEvent.WaitOne();
            }
        }
    }
}
