/*
 * Offers a null-argument guard and a whole-stream copy that either replaces or appends to the
 * destination's contents.
 */
namespace App
{
    using System;
    using System.IO;

    internal class StreamHelper
    {
        internal const float InchToCentimeterFactor = 2.54f;
        internal const int PercentScale = 100;

        /// <summary>
        /// The value is returned unchanged, so the check can sit inline inside an assignment or
        /// argument list.
        /// </summary>
        internal static T ThrowIfNull<T>(T value, string paramName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }
            return value;
        }

        internal static void CopyStream(Stream source, Stream destination)
        {
            CopyStream(source, destination, false);
        }

        /// <summary>
        /// The source is always rewound to 0, so the copy covers the whole stream regardless of its
        /// prior position. Without append, the destination is truncated before writing.
        /// </summary>
        internal static void CopyStream(Stream source, Stream destination, bool append)
        {
            source.Position = 0L;
            if (append)
            {
                destination.Position = destination.Length;
            }
            else
            {
                destination.Position = 0L;
                destination.SetLength(0L);
            }
            // The buffer holds 8192 bytes or the whole source if smaller; a 3000-byte source gets
            // a 3000-byte buffer and a single read.
            byte[] buffer = new byte[Math.Min(source.Length, 0x2000L)];
            // The loop ends when the source position reaches its length; an empty source gives a
            // zero-length buffer and one zero-byte write.
            do
            {
                int bytesRead = source.Read(buffer, 0, buffer.Length);
                destination.Write(buffer, 0, bytesRead);
            }
            while (source.Position != source.Length);
        }
    }
}
