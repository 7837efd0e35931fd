using System.IO;

namespace App.Text
{
    /// <summary>
    /// Finds the PDF file header "%PDF-" (PDF 32000-1, 7.5.2).
    /// </summary>
    internal static partial class PdfFormatDetector
    {
        /// <summary>
        /// The number of bytes searched for a header that does not start the file.
        /// </summary>
        const int HeaderSearchLength = 1024;

        /// <summary>
        /// Returns true when the stream starts with the PDF header; the position is restored.
        /// </summary>
        internal static bool StartsWithHeader(Stream stream)
        {
            return FindHeader(stream, 5) == 0;
        }

        /// <summary>
        /// Returns true when the PDF header stands within the first 1024 bytes; the position is restored.
        /// </summary>
        internal static bool ContainsHeader(Stream stream)
        {
            return FindHeader(stream, HeaderSearchLength) >= 0;
        }

        static int FindHeader(Stream stream, int length)
        {
            long position = stream.Position;
            try
            {
                // the document is read from the start of the stream, whatever its position
                stream.Position = 0;
                byte[] buffer = new byte[length];
                int count = 0;
                int read;
                while (count < length && (read = stream.Read(buffer, count, length - count)) > 0)
                    count += read;
                for (int i = 0; i + 5 <= count; i++)
                {
                    if (buffer[i] == '%' && buffer[i + 1] == 'P' && buffer[i + 2] == 'D' && buffer[i + 3] == 'F' && buffer[i + 4] == '-')
                        return i;
                }
                return -1;
            }
            finally
            {
                stream.Position = position;
            }
        }
    }
}
