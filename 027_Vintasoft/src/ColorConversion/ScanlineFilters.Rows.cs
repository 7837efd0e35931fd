namespace ColorConversion
{
    internal partial class ScanlineFilters
    {
        /// <summary>
        /// Reverses the filter of a row. The row starts after its filter type byte; the previous
        /// row (with its own filter byte) directly precedes it, all zero for the first row.
        /// </summary>
        /// <returns><b>false</b> if the filter type is unknown.</returns>
        internal static bool UndoFilter(byte[] data, int start, int rowLength, int bytesPerPixel)
        {
            int stride = rowLength + 1;
            int end = start + rowLength;
            int first = System.Math.Min(start + bytesPerPixel, end);
            switch (data[start - 1])
            {
                case 0:
                    return true;
                case 1:
                    for (int i = start + bytesPerPixel; i < end; i++)
                        data[i] += data[i - bytesPerPixel];
                    return true;
                case 2:
                    for (int i = start; i < end; i++)
                        data[i] += data[i - stride];
                    return true;
                case 3:
                    for (int i = start; i < first; i++)
                        data[i] += (byte)(data[i - stride] >> 1);
                    for (int i = first; i < end; i++)
                        data[i] += (byte)((data[i - bytesPerPixel] + data[i - stride]) >> 1);
                    return true;
                case 4:
                    // with no left neighbour the Paeth predictor is the byte above
                    for (int i = start; i < first; i++)
                        data[i] += data[i - stride];
                    UndoPaethFilter(data, first, end, rowLength, bytesPerPixel);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Filters a row of the source with the specified filter type (0 to 4) into the destination,
        /// at the same place; the filter type byte precedes the row.
        /// </summary>
        internal static void ApplyFilter(byte[] source, byte[] destination, int start, int rowLength, int bytesPerPixel, int filterType)
        {
            int stride = rowLength + 1;
            int end = start + rowLength;
            int first = System.Math.Min(start + bytesPerPixel, end);
            destination[start - 1] = (byte)filterType;
            switch (filterType)
            {
                case 0:
                    System.Array.Copy(source, start, destination, start, rowLength);
                    break;
                case 1:
                    System.Array.Copy(source, start, destination, start, first - start);
                    for (int i = first; i < end; i++)
                        destination[i] = (byte)(source[i] - source[i - bytesPerPixel]);
                    break;
                case 2:
                    for (int i = start; i < end; i++)
                        destination[i] = (byte)(source[i] - source[i - stride]);
                    break;
                case 3:
                    for (int i = start; i < first; i++)
                        destination[i] = (byte)(source[i] - (source[i - stride] >> 1));
                    for (int i = first; i < end; i++)
                        destination[i] = (byte)(source[i] - ((source[i - bytesPerPixel] + source[i - stride]) >> 1));
                    break;
                case 4:
                    for (int i = start; i < first; i++)
                        destination[i] = (byte)(source[i] - source[i - stride]);
                    ApplyPaethFilter(source, destination, first, end, stride, bytesPerPixel);
                    break;
            }
        }
    }
}
