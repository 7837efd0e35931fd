using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    internal partial class Convert8BitPaletteCommand
    {
        internal Palette GetPalette()
        {
            return quantizationPalette;
        }

        internal bool GetDithering()
        {
            return dithering;
        }

        /// <summary>
        /// Returns the palette index of the transparent colour of the last quantization, or -1.
        /// </summary>
        internal int GetTransparentColorIndex()
        {
            return lastColorIndex;
        }

        /// <summary>
        /// Builds a palette for the image with the quantization method, and converts the image to it.
        /// The transparency flag (<see cref="dithering"/>) gives fully transparent pixels entry 0.
        /// </summary>
        bool QuantizeImage(VintasoftImage image)
        {
            VintasoftImage trueColorImage = GetTrueColorImage(image, Results);
            try
            {
                if (!RaiseProgress(10, true))
                    return false;
                Palette palette = CreateQuantizationPalette(trueColorImage, PixelFormat.Indexed8, 256, quantizationMethod, dithering);
                lastColorIndex = dithering && palette.ColorCount > 0 && palette.GetColor(0) == TransparentColor ? 0 : -1;
                if (!RaiseProgress(50, true))
                    return false;
                byte[] indexes = GetPaletteIndexes(trueColorImage, palette, lastColorIndex);
                image.SetImage(CreateIndexedImage(trueColorImage, PixelFormat.Indexed8, palette, indexes));
                return true;
            }
            finally
            {
                if (trueColorImage != image)
                    trueColorImage.Dispose();
            }
        }

        /// <summary>
        /// Expands a 4-bit image to 8 bits: with no palette it keeps its colours, otherwise each
        /// colour takes the nearest entry of the palette.
        /// </summary>
        bool Convert4BitImage(VintasoftImage source, Palette pal)
        {
            int[] sourceColors = source.Palette.GetAsArray();
            byte[] map = new byte[16];
            Palette targetPalette;
            if (pal == null)
            {
                targetPalette = new Palette(sourceColors);
                for (int i = 0; i < map.Length; i++)
                    map[i] = (byte)i;
            }
            else
            {
                targetPalette = pal;
                for (int i = 0; i < map.Length && i < sourceColors.Length; i++)
                    map[i] = pal.FindNearestColorIndex(sourceColors[i]);
            }
            if (!RaiseProgress(10, true))
                return false;
            byte[] indexes = ReadIndexes(source, map);
            source.SetImage(CreateIndexedImage(source, PixelFormat.Indexed8, targetPalette, indexes));
            return true;
        }

        /// <summary>
        /// Gives an 8-bit indexed image the palette of the command: each colour takes the nearest entry.
        /// </summary>
        bool Convert8BitImage(VintasoftImage source)
        {
            byte[] map = new byte[256];
            int[] sourceColors = source.Palette.GetAsArray();
            for (int i = 0; i < map.Length && i < sourceColors.Length; i++)
                map[i] = quantizationPalette.FindNearestColorIndex(sourceColors[i]);
            if (!RaiseProgress(10, true))
                return false;
            byte[] indexes = ReadIndexes(source, map);
            source.SetImage(CreateIndexedImage(source, PixelFormat.Indexed8, quantizationPalette, indexes));
            return true;
        }

        /// <summary>
        /// Index of the nearest palette colour (channel differences weighted red 32, green 64,
        /// blue 8); a colour nearer than half the least distance between two palette colours is
        /// surely the nearest, so the search stops there.
        /// </summary>
        static byte FindNearestPaletteIndex(int colorCount, int minDistance, byte[] paletteRed, byte[] paletteGreen, byte[] paletteBlue,
            byte red, byte green, byte blue)
        {
            int colorIndex = 0;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < colorCount; i++)
            {
                int distance = (Math.Abs(paletteRed[i] - red) << 5) + (Math.Abs(paletteGreen[i] - green) << 6) +
                    (Math.Abs(paletteBlue[i] - blue) << 3);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    colorIndex = i;
                    if (minDistance != int.MaxValue && bestDistance * 2 < minDistance)
                        break;
                }
            }
            return (byte)colorIndex;
        }

        /// <summary>
        /// Returns the image when it is Bgr24, Bgr32 or Bgra32, otherwise a Bgr24 copy of it.
        /// </summary>
        internal static VintasoftImage GetTrueColorImage(VintasoftImage image, ProcessingCommandResults results)
        {
            if (image.PixelFormat == PixelFormat.Bgr24 || image.PixelFormat == PixelFormat.Bgr32 || image.PixelFormat == PixelFormat.Bgra32)
                return image;
            VintasoftImage copy = (VintasoftImage)image.Clone();
            ConvertToBgr24Command command = new ConvertToBgr24Command();
            command.IsNested = true;
            command.Results = results;
            command.ExecuteInPlace(copy);
            return copy;
        }

        /// <summary>
        /// The transparent palette entry: white with alpha zero.
        /// </summary>
        const int TransparentColor = 0x00FFFFFF;

        /// <summary>
        /// Builds a palette of at most colorCount colours for a Bgr24/Bgr32/Bgra32 image. The
        /// colours are counted in boxes of 5 bits per channel (4 bits for the fast methods); the
        /// popularity methods take the fullest boxes, the median cut methods split the set of
        /// boxes at the median of its widest channel until there are colorCount parts. Each
        /// palette colour is the mean of the pixels it stands for. With detectTransparency, a
        /// fully transparent pixel of a Bgra32 image reserves entry 0 for the transparent colour.
        /// </summary>
        internal static Palette CreateQuantizationPalette(VintasoftImage image, PixelFormat targetPixelFormat, int colorCount,
            ColorQuantizationMethod method, bool detectTransparency)
        {
            int bits = method == ColorQuantizationMethod.FastPopularity || method == ColorQuantizationMethod.FastMedianCut ? 4 : 5;
            int shift = 8 - bits;
            int boxCount = 1 << (3 * bits);
            long[] counts = new long[boxCount];
            long[] reds = new long[boxCount];
            long[] greens = new long[boxCount];
            long[] blues = new long[boxCount];
            bool transparent = false;

            int width = image.Width;
            int height = image.Height;
            int bytesPerPixel = image.PixelFormat == PixelFormat.Bgr24 ? 3 : 4;
            bool hasAlpha = detectTransparency && image.PixelFormat == PixelFormat.Bgra32;
            PixelManipulator pixels = image.GetPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
            byte[] row = new byte[pixels.RowWidthInBytes];
            for (int y = 0; y < height; y++)
            {
                pixels.ReadRowData(y, row, 0, row.Length);
                for (int x = 0, offset = 0; x < width; x++, offset += bytesPerPixel)
                {
                    if (hasAlpha && row[offset + 3] == 0)
                    {
                        transparent = true;
                        continue;
                    }
                    int blue = row[offset];
                    int green = row[offset + 1];
                    int red = row[offset + 2];
                    int box = ((red >> shift) << (2 * bits)) | ((green >> shift) << bits) | (blue >> shift);
                    counts[box]++;
                    reds[box] += red;
                    greens[box] += green;
                    blues[box] += blue;
                }
            }
            pixels.UnlockPixels();
            image.ClosePixelManipulator(false);

            List<int> boxes = new List<int>();
            for (int i = 0; i < boxCount; i++)
                if (counts[i] > 0)
                    boxes.Add(i);
            int maxColors = transparent ? colorCount - 1 : colorCount;

            List<List<int>> parts = new List<List<int>>();
            if (boxes.Count <= maxColors)
            {
                foreach (int box in boxes)
                    parts.Add(new List<int>(new int[] { box }));
            }
            else if (method == ColorQuantizationMethod.FastPopularity || method == ColorQuantizationMethod.AdvancedPopularity)
            {
                boxes.Sort(delegate (int a, int b) { return counts[b].CompareTo(counts[a]); });
                for (int i = 0; i < maxColors; i++)
                    parts.Add(new List<int>(new int[] { boxes[i] }));
            }
            else
            {
                parts.Add(boxes);
                int mask = (1 << bits) - 1;
                while (parts.Count < maxColors)
                {
                    // the part with the widest channel range is split
                    int splitPart = -1;
                    int splitChannel = 0;
                    int widestRange = 0;
                    for (int p = 0; p < parts.Count; p++)
                    {
                        if (parts[p].Count < 2)
                            continue;
                        for (int channel = 0; channel < 3; channel++)
                        {
                            int min = int.MaxValue;
                            int max = int.MinValue;
                            foreach (int box in parts[p])
                            {
                                int value = (box >> (bits * (2 - channel))) & mask;
                                min = Math.Min(min, value);
                                max = Math.Max(max, value);
                            }
                            if (max - min > widestRange)
                            {
                                widestRange = max - min;
                                splitPart = p;
                                splitChannel = channel;
                            }
                        }
                    }
                    if (splitPart == -1)
                        break;
                    List<int> part = parts[splitPart];
                    int channelShift = bits * (2 - splitChannel);
                    part.Sort(delegate (int a, int b) { return ((a >> channelShift) & mask).CompareTo((b >> channelShift) & mask); });
                    long total = 0;
                    foreach (int box in part)
                        total += counts[box];
                    long sum = 0;
                    int median = 0;
                    while (median < part.Count - 1 && (sum += counts[part[median]]) * 2 < total)
                        median++;
                    median = Math.Max(1, Math.Min(part.Count - 1, median + 1));
                    parts[splitPart] = part.GetRange(0, median);
                    parts.Add(part.GetRange(median, part.Count - median));
                }
            }

            List<int> colors = new List<int>();
            if (transparent)
                colors.Add(TransparentColor);
            foreach (List<int> part in parts)
            {
                long count = 0, red = 0, green = 0, blue = 0;
                foreach (int box in part)
                {
                    count += counts[box];
                    red += reds[box];
                    green += greens[box];
                    blue += blues[box];
                }
                colors.Add(unchecked((int)0xFF000000) | (int)(red / count) << 16 | (int)(green / count) << 8 | (int)(blue / count));
            }
            if (colors.Count == 0)
                colors.Add(unchecked((int)0xFF000000));
            return new Palette(colors.ToArray());
        }

        /// <summary>
        /// Returns the palette index of each pixel of a Bgr24/Bgr32/Bgra32 image (row after row);
        /// fully transparent pixels of a Bgra32 image get transparentIndex when it is not -1.
        /// </summary>
        internal static byte[] GetPaletteIndexes(VintasoftImage image, Palette palette, int transparentIndex)
        {
            int width = image.Width;
            int height = image.Height;
            int bytesPerPixel = image.PixelFormat == PixelFormat.Bgr24 ? 3 : 4;
            bool hasAlpha = image.PixelFormat == PixelFormat.Bgra32 && transparentIndex != -1;
            byte[] indexes = new byte[width * height];
            Dictionary<int, byte> nearest = new Dictionary<int, byte>();
            PixelManipulator pixels = image.GetPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
            byte[] row = new byte[pixels.RowWidthInBytes];
            for (int y = 0, i = 0; y < height; y++)
            {
                pixels.ReadRowData(y, row, 0, row.Length);
                for (int x = 0, offset = 0; x < width; x++, offset += bytesPerPixel, i++)
                {
                    if (hasAlpha && row[offset + 3] == 0)
                    {
                        indexes[i] = (byte)transparentIndex;
                        continue;
                    }
                    int rgb = (row[offset + 2] << 16) | (row[offset + 1] << 8) | row[offset];
                    byte index;
                    if (!nearest.TryGetValue(rgb, out index))
                    {
                        index = palette.FindNearestColorIndex(rgb);
                        nearest.Add(rgb, index);
                    }
                    indexes[i] = index;
                }
            }
            pixels.UnlockPixels();
            image.ClosePixelManipulator(false);
            return indexes;
        }

        /// <summary>
        /// Reads the palette indexes of a 1-, 4- or 8-bit image through a map of its indexes.
        /// </summary>
        internal static byte[] ReadIndexes(VintasoftImage image, byte[] map)
        {
            int width = image.Width;
            int height = image.Height;
            int bitsPerPixel = image.BitsPerPixel;
            byte[] indexes = new byte[width * height];
            PixelManipulator pixels = image.GetPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
            byte[] row = new byte[pixels.RowWidthInBytes];
            int pixelsPerByte = 8 / bitsPerPixel;
            int mask = (1 << bitsPerPixel) - 1;
            for (int y = 0, i = 0; y < height; y++)
            {
                pixels.ReadRowData(y, row, 0, row.Length);
                for (int x = 0; x < width; x++, i++)
                {
                    int value = (row[x / pixelsPerByte] >> (8 - bitsPerPixel * (x % pixelsPerByte + 1))) & mask;
                    indexes[i] = map[value];
                }
            }
            pixels.UnlockPixels();
            image.ClosePixelManipulator(false);
            return indexes;
        }

        /// <summary>
        /// Creates a 1-, 4- or 8-bit image of the size and resolution of the source image from the
        /// palette indexes of its pixels.
        /// </summary>
        internal static VintasoftImage CreateIndexedImage(VintasoftImage source, PixelFormat pixelFormat, Palette palette, byte[] indexes)
        {
            int width = source.Width;
            int height = source.Height;
            VintasoftImage result = new VintasoftImage(width, height, pixelFormat);
            result.Resolution = source.Resolution;
            result.Palette.SetColors(palette.GetAsArray());
            int bitsPerPixel = result.BitsPerPixel;
            int pixelsPerByte = 8 / bitsPerPixel;
            PixelManipulator pixels = result.GetPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);
            byte[] row = new byte[pixels.RowWidthInBytes];
            for (int y = 0, i = 0; y < height; y++)
            {
                Array.Clear(row, 0, row.Length);
                for (int x = 0; x < width; x++, i++)
                    row[x / pixelsPerByte] |= (byte)(indexes[i] << (8 - bitsPerPixel * (x % pixelsPerByte + 1)));
                pixels.WriteRowData(y, row, 0, row.Length);
            }
            pixels.UnlockPixels();
            result.ClosePixelManipulator(true);
            return result;
        }
    }
}
