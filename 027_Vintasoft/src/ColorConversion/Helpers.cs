/*
 * Small shared utilities. They are a null guard, a whole-stream copy that either replaces or
 * appends to its destination, and a builder that maps items to sequential indices.
 */
namespace ColorConversion
{
    using System;
using System.IO;
    using System.Collections.Generic;

    internal static class Helpers
    {
        internal const float CmPerInch = 2.54f;
        internal const int DefaultResolution = 100;

        internal static T EnsureNotNull<T>(T value, string paramName)
        {
            // For a non-nullable value type T this comparison is always false, so such values
            // always pass through.
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }
            return value;
        }

        internal static void CopyStream(Stream source, Stream destination)
        {
            CopyStreamOptional(source, destination, false);
        }

        internal static void CopyStreamOptional(Stream source, Stream destination, bool append)
        {
            // Both streams must be seekable. The source is rewound, so the copy starts from its
            // first byte wherever it was left.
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
            // Chunks are at most 8192 bytes. An empty source gets a zero-length buffer, and the
            // loop runs once with a zero-byte read and write. It then exits because Position
            // equals Length.
            byte[] buffer = new byte[Math.Min(source.Length, 0x2000L)];
            do
            {
                int count = source.Read(buffer, 0, buffer.Length);
                destination.Write(buffer, 0, count);
            }
            while (source.Position != source.Length);
        }

        internal static Dictionary<T, int> CreateIndexMap<T>(IEnumerable<T> items)
        {
            Dictionary<T, int> dictionary = new Dictionary<T, int>();
            int num = 0;
            foreach (T local in items)
            {
                // Null items are skipped without using up an index. A repeated item is reassigned
                // the later index and still uses one up, so the items a, null, b, a give the map
                // a=2, b=1.
                if (local != null)
                {
                    dictionary[local] = num++;
                }
            }
            return dictionary;
        }
    }
}
