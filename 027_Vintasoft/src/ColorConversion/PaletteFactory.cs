/*
 * Builds palettes for converting an image to an indexed pixel format, and maps source colors to
 * entries in those palettes. CreatePaletteForFormat picks the path. Between indexed or gray
 * formats it either widens the source palette or merges its entries into groups weighted by pixel
 * count. From true-color formats it calls BuildReducedPalette. BuildReducedPalette and
 * BuildBinnedPalette rank color groups by pixel count, while BuildClusteredPalette takes cluster
 * colors. Each of the three averages its groups or clusters into palette entries and fills a
 * dictionary from packed 24-bit color to palette index for a later pixel pass. Pixel reads always
 * run in a fixed order: get the manipulator, lock, read rows, unlock, then close the manipulator.
 */
namespace ColorConversion
{
    using System;
    using Vintasoft.Imaging;

    /// <summary>
    /// All members are static and the class holds no mutable state, so each call depends only on
    /// the image and arguments it receives.
    /// </summary>
    internal static class PaletteFactory
    {
        /// <summary>
        /// Equals 0xFFFFFF, which has all color bits set and alpha zero. This is the same value the
        /// builders write into palette slot 0 when they reserve it for transparent pixels.
        /// </summary>
        internal const int WhiteColor = 16777215;

        /// <summary>
        /// Accepts only Indexed1, Indexed4 or Indexed8 as the target; any other target throws. It
        /// returns null when the image already has the target format, or when the source format is
        /// not one of those listed below.
        /// </summary>
        internal static Vintasoft.Imaging.Palette CreatePaletteForFormat(Vintasoft.Imaging.VintasoftImage image, Vintasoft.Imaging.PixelFormat newPixelFormat)
        {
            switch (newPixelFormat)
            {
                case Vintasoft.Imaging.PixelFormat.Indexed1:
                case Vintasoft.Imaging.PixelFormat.Indexed4:
                case Vintasoft.Imaging.PixelFormat.Indexed8:
                    if (image.PixelFormat != newPixelFormat)
                    {
                        switch (image.PixelFormat)
                        {
                            case Vintasoft.Imaging.PixelFormat.Indexed1:
                            case Vintasoft.Imaging.PixelFormat.BlackWhite:
                            case Vintasoft.Imaging.PixelFormat.Indexed4:
                            case Vintasoft.Imaging.PixelFormat.Indexed8:
                            case Vintasoft.Imaging.PixelFormat.Gray8:
                                // The choice between widening and merging depends only on the
                                // numeric order of the PixelFormat enum members. If the source's
                                // value is lower than the target's, its entries are copied into a
                                // larger palette; otherwise they are merged down.
                                if (image.PixelFormat < newPixelFormat)
                                {
                                    return ExpandPalette(image, newPixelFormat);
                                }
                                return ReducePalette(image, newPixelFormat);

                            case Vintasoft.Imaging.PixelFormat.Bgr24:
                            case Vintasoft.Imaging.PixelFormat.Bgr32:
                            case Vintasoft.Imaging.PixelFormat.Bgra32:
                            case Vintasoft.Imaging.PixelFormat.Bgr48:
                            case Vintasoft.Imaging.PixelFormat.Bgra64:
                                // The index map is not needed here, and detectTransparency is
                                // false, so no slot is reserved for transparency.
                                System.Collections.Generic.Dictionary<int, byte> newPixelIndexes;
                                return new Vintasoft.Imaging.Palette(BuildReducedPalette(image, newPixelFormat, out newPixelIndexes, false));
                        }
                    }
                    return null;
            }
            // The message is formatted with the invariant culture, so the format name in the text
            // does not vary with the current thread's culture.
            throw new Vintasoft.Imaging.ImageProcessing.ImageProcessingException(string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, (string)StringTable.GetPaletteCreationErrorFormat(), new object[] { ((Vintasoft.Imaging.PixelFormat)newPixelFormat).ToString() }));
        }

        /// <summary>
        /// Counts every pixel's exact color inside quantized groups. It repeatedly takes the group
        /// with the most pixels and turns its pixel-weighted mean into a palette entry. It then
        /// maps every seen color to the palette entry nearest its group. Gray8 and BlackWhite pass
        /// the target check, but the palette itself comes from CreateEmptyPalette.
        /// </summary>
        internal static Vintasoft.Imaging.Palette BuildReducedPalette(Vintasoft.Imaging.VintasoftImage image, Vintasoft.Imaging.PixelFormat newPixelFormat, out System.Collections.Generic.Dictionary<int, byte> newPixelIndexes, bool detectTransparency)
        {
            switch (newPixelFormat)
            {
                case Vintasoft.Imaging.PixelFormat.Indexed1:
                case Vintasoft.Imaging.PixelFormat.Indexed4:
                case Vintasoft.Imaging.PixelFormat.Indexed8:
                case Vintasoft.Imaging.PixelFormat.BlackWhite:
                case Vintasoft.Imaging.PixelFormat.Gray8:
                    { break; }

                default:
                    throw new Vintasoft.Imaging.ImageProcessing.ImageProcessingException();
            }

            // Rows are read in one of two layouts, 3 or 4 bytes per pixel, whatever the source
            // depth. That is why Gray8 and Bgr48 share the Bgr24 path.
            Vintasoft.Imaging.PixelFormat pixelFormat = Vintasoft.Imaging.PixelFormat.Undefined;
            bool searchTransparency = false;
            int bytesPerPixel = 0;
            switch (image.PixelFormat)
            {
                case Vintasoft.Imaging.PixelFormat.Gray8:
                case Vintasoft.Imaging.PixelFormat.Bgr24:
                case Vintasoft.Imaging.PixelFormat.Bgr48:
                    {
                        pixelFormat = Vintasoft.Imaging.PixelFormat.Bgr24;
                        bytesPerPixel = 3;
                        break;
                    }
                case Vintasoft.Imaging.PixelFormat.Bgr32:
                case Vintasoft.Imaging.PixelFormat.Bgra32:
                case Vintasoft.Imaging.PixelFormat.Bgra64:
                    {
                        // Bgr32 never enables the alpha search, even when detectTransparency is
                        // true, so every Bgr32 pixel is counted as a color.
                        searchTransparency = detectTransparency && image.PixelFormat != Vintasoft.Imaging.PixelFormat.Bgr32;
                        pixelFormat = Vintasoft.Imaging.PixelFormat.Bgra32;
                        bytesPerPixel = 4;
                        break;
                    }
                default:
                    throw new System.NotSupportedException();
            }

            int imgWidth = image.Width;
            int imgHeight = image.Height;
            // The comparer's palette size is the number of color groups. Each group gets its own
            // dictionary from packed color to pixel count, indexed by the value GetQuantizedIndex
            // returns.
            QuantizedColorComparer pixelRepository = new QuantizedColorComparer(image, newPixelFormat);
            int colorsInRepo = pixelRepository.GetPaletteSize(0);
            System.Collections.Generic.Dictionary<int, int>[] colors = new System.Collections.Generic.Dictionary<int, int>[colorsInRepo];

            for (int i = 0; i < colorsInRepo; i++)
            {
                colors[i] = new System.Collections.Generic.Dictionary<int, int>();
            }
            bool transparentPixelExist = false;
            int scanIndex = 0;
            // Both branches below build the same 24-bit key from the same byte positions. They
            // differ only in the argument order passed to GetQuantizedIndex.
            bool isByteTarget = newPixelFormat == Vintasoft.Imaging.PixelFormat.Indexed8 || newPixelFormat == Vintasoft.Imaging.PixelFormat.Gray8;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, imgWidth, imgHeight);
            Vintasoft.Imaging.PixelManipulator manipulator = image.GetPixelManipulator();
            // Locking in pixelFormat makes the manipulator deliver rows in the 3- or 4-byte layout
            // chosen above. The row buffer uses the absolute stride because the stride can be
            // negative.
            manipulator.LockBitmapPixels(rect, Vintasoft.Imaging.BitmapLockMode.Read, pixelFormat);
            byte[] rgbData = new byte[Math.Abs(manipulator.Stride)];
            if (searchTransparency)
            {
                if (isByteTarget)
                {
                    for (int j = 0; j < imgHeight; j++)
                    {
                        manipulator.ReadRowData(j, rgbData);
                        scanIndex = 0;
                        for (int k = 0; k < imgWidth; k++)
                        {
                            // Pixels with alpha 0 are not counted in any group; they only set
                            // transparentPixelExist, which later reserves palette slot 0.
                            byte alpha = rgbData[scanIndex + 3];
                            if (alpha > 0)
                            {
                                byte red = rgbData[scanIndex + 0];
                                byte green = rgbData[scanIndex + 1];
                                byte blue = rgbData[scanIndex + 2];
                                // The & binds looser than +, so the mask applies to the whole sum.
                                // The key holds byte 2 in bits 16 to 23, byte 1 in bits 8 to 15
                                // and byte 0 in bits 0 to 7.
                                int color = (blue << 16) + (green << 8) + red & 0xffffff;
                                int colorIndex = pixelRepository.GetQuantizedIndex(blue, green, red);
                                int count = 0;
                                // TryGetValue leaves count at 0 for an unseen key, so the first
                                // occurrence stores 1 and each repeat adds one.
                                colors[colorIndex].TryGetValue(color, out count);
                                colors[colorIndex][color] = count + 1;
                            }
                            else
                            {
                                transparentPixelExist = true;
                            }
                            // A fixed step of 4 is correct here because this branch runs only for
                            // the 4-byte Bgra32 read layout.
                            scanIndex += 4;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < imgHeight; j++)
                    {
                        manipulator.ReadRowData(j, rgbData);
                        scanIndex = 0;
                        for (int k = 0; k < imgWidth; k++)
                        {
                            byte alpha = rgbData[scanIndex + 3];
                            if (alpha > 0)
                            {
                                // Despite their names, these hold bytes 0, 1 and 2 of the pixel,
                                // the same positions as red, green and blue in the branch above.
                                byte hue = rgbData[scanIndex + 0];
                                byte saturation = rgbData[scanIndex + 1];
                                byte lightness = rgbData[scanIndex + 2];
                                int color = (lightness << 16) + (saturation << 8) + hue & 0xffffff;
                                int colorIndex = pixelRepository.GetQuantizedIndex(lightness, saturation, hue);
                                int count = 0;
                                colors[colorIndex].TryGetValue(color, out count);
                                colors[colorIndex][color] = count + 1;
                            }
                            else
                            {
                                transparentPixelExist = true;
                            }
                            scanIndex += 4;
                        }
                    }
                }
            }
            else
            {
                if (isByteTarget)
                {
                    for (int j = 0; j < imgHeight; j++)
                    {
                        manipulator.ReadRowData(j, rgbData);
                        scanIndex = 0;
                        for (int k = 0; k < imgWidth; k++)
                        {
                            byte red = rgbData[scanIndex + 0];
                            byte green = rgbData[scanIndex + 1];
                            byte blue = rgbData[scanIndex + 2];
                            // Skipping by bytesPerPixel steps over the fourth byte in the Bgra32
                            // layout when transparency is not searched.
                            scanIndex += bytesPerPixel;
                            int color = (blue << 16) + (green << 8) + red & 0xffffff;
                            int colorIndex = pixelRepository.GetQuantizedIndex(blue, green, red);
                            int count = 0;
                            colors[colorIndex].TryGetValue(color, out count);
                            colors[colorIndex][color] = count + 1;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < imgHeight; j++)
                    {
                        manipulator.ReadRowData(j, rgbData);
                        scanIndex = 0;
                        for (int k = 0; k < imgWidth; k++)
                        {
                            byte hue = rgbData[scanIndex + 0];
                            byte saturation = rgbData[scanIndex + 1];
                            byte lightness = rgbData[scanIndex + 2];
                            scanIndex += bytesPerPixel;
                            int color = (lightness << 16) + (saturation << 8) + hue & 0xffffff;
                            int colorIndex = pixelRepository.GetQuantizedIndex(lightness, saturation, hue);
                            int count = 0;
                            colors[colorIndex].TryGetValue(color, out count);
                            colors[colorIndex][color] = count + 1;
                        }
                    }
                }
            }
            // The lock is released before the manipulator is closed, matching the order in which
            // they were acquired.
            manipulator.UnlockPixels();
            image.ClosePixelManipulator(false);

            // Each group's total pixel count is both its ranking weight and the divisor for its
            // mean color.
            int[] numberOfPixels = new int[colorsInRepo];
            for (int i = 0; i < colorsInRepo; i++)
            {
                System.Collections.Generic.Dictionary<int, int> colorContainer = colors[i];
                foreach (int n in colorContainer.Values)
                {
                    numberOfPixels[i] += n;
                }
            }
            Vintasoft.Imaging.Palette palette = PaletteFactory.CreateEmptyPalette(newPixelFormat);
            int len = palette.ColorCount;
            // The transparent entry takes slot 0, so only ColorCount minus one slots remain for
            // averaged colors.
            if (transparentPixelExist)
            {
                palette.SetColor(0, 0xffffff);
                len--;
            }
            // These arrays keep the chosen colors in palette order, without the transparent slot.
            // FindNearestPaletteIndex searches them later.
            byte[] rs = new byte[len];
            byte[] gs = new byte[len];
            byte[] bs = new byte[len];
            for (int i = 0; i < len; i++)
            {
                // Each pass picks the group with the most pixels; groups already used were set to
                // zero, so a zero maximum means every group is used and the search length shrinks.
                int max = numberOfPixels[0];
                int index = 0;
                for (int j = 1; j < colorsInRepo; j++)
                {
                    if (numberOfPixels[j] > max)
                    {
                        max = numberOfPixels[j];
                        index = j;
                    }
                }
                if (max == 0)
                {
                    len = i;
                    break;
                }
                // The weighted mean is built from each key's channels times its count, divided by
                // the group total. For example, keys with high byte 100 (3 pixels) and 200 (1
                // pixel) give (300 + 200) / 4 = 125.
                long r = 0;
                long g2 = 0;
                long b2 = 0;
                foreach (int color2 in colors[index].Keys)
                {
                    long number = colors[index][color2];
                    r += (color2 >> 16 & 255) * number;
                    g2 += (color2 >> 8 & 255) * number;
                    b2 += (color2 & 255) * number;
                }
                byte red = (byte)Math.Round((double)r / (double)max);
                byte green = (byte)Math.Round((double)g2 / (double)max);
                byte blue = (byte)Math.Round((double)b2 / (double)max);
                // OR-ing in the top byte makes every averaged entry fully opaque.
                int rgb = -16777216 | (red << 16) | (green << 8) | blue;
                if (transparentPixelExist)
                {
                    // Entries are shifted up by one so slot 0 keeps the transparent entry.
                    palette.SetColor(i + 1, rgb);
                }
                else
                {
                    palette.SetColor(i, rgb);
                }
                rs[i] = red;
                gs[i] = green;
                bs[i] = blue;
                // Zeroing the used group keeps it from being picked again. Once every group is
                // zero, the search ends early at the max check.
                numberOfPixels[index] = 0;
            }
            newPixelIndexes = new System.Collections.Generic.Dictionary<int, byte>();
            for (int i = 0; i < colorsInRepo; i++)
            {
                if (colors[i].Count > 0)
                {
                    // Only the first key the enumerator yields is matched against the palette. Its
                    // nearest index is then given to every color in the same group, so colors
                    // sharing a group always share an index.
                    System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<int, int>> enumerator = colors[i].GetEnumerator();
                    enumerator.MoveNext();
                    int rgb = enumerator.Current.Key;
                    // len may have shrunk when groups ran out, so only the filled part of the
                    // color arrays is searched.
                    byte index = pixelRepository.FindNearestPaletteIndex(len, rs, gs, bs, (byte)(rgb >> 16), (byte)(rgb >> 8 & 255), (byte)(rgb & 255));
                    if (transparentPixelExist)
                    {
                        // The +1 matches the shift applied to palette entries when slot 0 is
                        // transparent.
                        index++;
                    }
                    foreach (int rgb2 in colors[i].Keys)
                    {
                        newPixelIndexes[rgb2] = index;
                    }
                }
            }
            return palette;
        }

        /// <summary>
        /// Ranks the color bins produced by ColorBinHistogram and averages the fullest bins into at
        /// most colorCount entries. It then assigns each flagged 24-bit color the nearest chosen
        /// entry by a weighted channel distance.
        /// </summary>
        internal static Vintasoft.Imaging.Palette BuildBinnedPalette(Vintasoft.Imaging.VintasoftImage image, out System.Collections.Generic.Dictionary<int, byte> newPixelIndexes, bool detectTransparency, int colorCount)
        {
            ColorBinHistogram colorsManipulator = new ColorBinHistogram(image);
            // The bin count comes from GetPaletteSize with argument 4096. Each bin has a pixel
            // total in t1Colors and channel sums in reds, greens and blues.
            int binCount = colorsManipulator.GetPaletteSize(4096);
            long[] t1Colors = new long[binCount];
            long[] reds = new long[binCount];
            long[] greens = new long[binCount];
            long[] blues = new long[binCount];
            bool foundTransparentPixel;
            bool searchTransparency;
            Vintasoft.Imaging.PixelFormat pixelFormat;
            int bytesPerPixel;
            switch (image.PixelFormat)
            {
                default:
                    throw new System.NotSupportedException();
                case Vintasoft.Imaging.PixelFormat.Bgr24:
                case Vintasoft.Imaging.PixelFormat.Bgr48:
                    searchTransparency = false;
                    bytesPerPixel = 3;
                    pixelFormat = Vintasoft.Imaging.PixelFormat.Bgr24;
                    break;
                case Vintasoft.Imaging.PixelFormat.Bgr32:
                case Vintasoft.Imaging.PixelFormat.Bgra32:
                case Vintasoft.Imaging.PixelFormat.Bgra64:
                    searchTransparency = detectTransparency && image.PixelFormat != Vintasoft.Imaging.PixelFormat.Bgr32;
                    bytesPerPixel = 4;
                    pixelFormat = Vintasoft.Imaging.PixelFormat.Bgra32;
                    break;
            }

            foundTransparentPixel = false;
            // One flag per possible 24-bit color (2^24 entries). The loop further down gives a
            // palette index to every color whose flag is set.
            bool[] inTableOfSelection = new bool[0x1000000];
            if (searchTransparency)
            {
                colorsManipulator.CollectColorStatistics(pixelFormat, bytesPerPixel, reds, greens, blues, t1Colors, inTableOfSelection, out foundTransparentPixel);
            }
            else
            {
                colorsManipulator.CollectColorStatistics(pixelFormat, bytesPerPixel, reds, greens, blues, t1Colors, inTableOfSelection);
            }
            // One slot is given up for the transparent entry that is placed at index 0 at the end.
            if (foundTransparentPixel)
            {
                colorCount--;
            }
            int[] paletteColorList = new int[colorCount];
            int foundColorCount = colorCount;
            for (int index = 0; index < colorCount; ++index)
            {
                // Picks the bin with the largest pixel total; ties keep the lowest index. A zero
                // maximum means every bin is used up, and foundColorCount records how many entries
                // were made.
                long max = t1Colors[0];
                int maxIndex = 0;
                for (int i = 1; i < binCount; ++i)
                {
                    if (t1Colors[i] > max)
                    {
                        max = t1Colors[i];
                        maxIndex = i;
                    }
                }
                if (max == 0)
                {
                    foundColorCount = index;
                    break;
                }
                // Dividing a bin's channel sum by its pixel total gives its mean channel value,
                // rounded to the nearest byte.
                byte red = (byte)System.Math.Round((double)reds[maxIndex] / (double)max);
                byte green = (byte)System.Math.Round((double)greens[maxIndex] / (double)max);
                byte blue = (byte)System.Math.Round((double)blues[maxIndex] / (double)max);
                // The channels occupy separate bits, so + gives the same result as | here. The top
                // byte makes the entry opaque.
                paletteColorList[index] = (-16777216) + (red << 16) + (green << 8) + blue;
                t1Colors[maxIndex] = 0;
            }
            newPixelIndexes = new System.Collections.Generic.Dictionary<int, byte>();
            // Scans every 24-bit value but computes a distance only for flagged colors.
            for (int i = 0; i < 16777216; ++i)
            {
                if (inTableOfSelection[i])
                {
                    int index = 0;
                    // The distance is 30, 59 and 11 times the absolute red, green and blue byte
                    // differences. For example, 0xFF8040 against 0xF08050 gives 15·30 + 0·59 +
                    // 16·11 = 626.
                    int v = (PaletteFactory.AbsoluteValue((paletteColorList[0] & 16711680) - (i & 16711680)) >> 16) * 30 + (PaletteFactory.AbsoluteValue((paletteColorList[0] & 65280) - (i & 65280)) >> 8) * 59 + PaletteFactory.AbsoluteValue((paletteColorList[0] & 255) - (i & 255)) * 11;
                    int min = v;
                    for (int j = 1; j < foundColorCount; ++j)
                    {
                        int col = paletteColorList[j];
                        // Terms are added green first, then red, then blue. A candidate is dropped
                        // as soon as its partial sum is no longer below min. Since every term is
                        // non-negative this never changes the result, and ties keep the earlier
                        // index.
                        v = (PaletteFactory.AbsoluteValue((col & 65280) - (i & 65280)) >> 8) * 59;
                        if (v < min)
                        {
                            v += (PaletteFactory.AbsoluteValue((col & 16711680) - (i & 16711680)) >> 16) * 30;
                            if (v < min)
                            {
                                v += PaletteFactory.AbsoluteValue((col & 255) - (i & 255)) * 11;
                                if (v < min)
                                {
                                    min = v;
                                    index = j;
                                }
                            }
                        }
                    }
                    // Add throws on a duplicate key, but each i is visited once, so every color
                    // gets exactly one entry.
                    newPixelIndexes.Add(i, (byte)(foundTransparentPixel ? (index + 1) : index));
                }
            }

            if (foundTransparentPixel)
            {
                // Prepending the transparent entry matches the +1 shift given to every index
                // above.
                int[] extendedColors = new int[paletteColorList.Length + 1];
                extendedColors[0] = 16777215;
                Array.Copy(paletteColorList, 0, extendedColors, 1, paletteColorList.Length);
                return new Vintasoft.Imaging.Palette(extendedColors);
            }
            return new Vintasoft.Imaging.Palette(paletteColorList);
        }

        /// <summary>
        /// Gets the image's distinct colors from ColorClusterQuantizer. If they fit in the palette
        /// they are copied as they are; otherwise colorCount cluster colors are requested and each
        /// distinct color is mapped to its nearest cluster with the same weighted distance as
        /// BuildBinnedPalette.
        /// </summary>
        internal static Vintasoft.Imaging.Palette BuildClusteredPalette(Vintasoft.Imaging.VintasoftImage image, out System.Collections.Generic.Dictionary<int, byte> newPixelIndexes, bool detectTransparency, int colorCount, bool exactColors)
        {
            bool searchTransparency;
            switch (image.PixelFormat)
            {
                default:
                    throw new System.NotSupportedException();
                case Vintasoft.Imaging.PixelFormat.Bgr24:
                case Vintasoft.Imaging.PixelFormat.Bgr48:
                    searchTransparency = false;
                    break;
                case Vintasoft.Imaging.PixelFormat.Bgr32:
                case Vintasoft.Imaging.PixelFormat.Bgra32:
                case Vintasoft.Imaging.PixelFormat.Bgra64:
                    searchTransparency = detectTransparency && image.PixelFormat != Vintasoft.Imaging.PixelFormat.Bgr32;
                    break;
            }
            ColorClusterQuantizer colors = new ColorClusterQuantizer(image);
            bool foundTransparency = false;
            int[] oldPaletteColorList;
            if (searchTransparency)
            {
                oldPaletteColorList = colors.GetUniqueColors(exactColors, out foundTransparency);
            }
            else
            {
                oldPaletteColorList = colors.GetUniqueColors(exactColors);
            }
            // Fitting needs one free slot when transparency was found, hence the colorCount - 1
            // test in the second branch. Either way the colors keep their own values and no
            // averaging happens.
            if (!foundTransparency && oldPaletteColorList.Length <= colorCount)
            {
                return CopyPalette(oldPaletteColorList, colorCount, out newPixelIndexes);
            }
            else if (foundTransparency && oldPaletteColorList.Length <= colorCount - 1)
            {
                return CopyPaletteWithTransparency(oldPaletteColorList, colorCount, out newPixelIndexes);
            }
            // Reserving the transparent slot before clustering keeps the total entry count within
            // colorCount.
            if (foundTransparency)
            {
                colorCount--;
            }
            int[] paletteColorList = colors.GetClusterColors(colorCount);
            // danglingMarkFlowSplitting holds the number of clusters actually returned, which
            // bounds the nearest-entry search.
            int danglingMarkFlowSplitting = paletteColorList.Length;
            newPixelIndexes = new System.Collections.Generic.Dictionary<int, byte>();
            int oldPaletteSize = oldPaletteColorList.Length;
            for (int i = 0; i < oldPaletteSize; ++i)
            {
                int col = oldPaletteColorList[i];
                int index = 0;
                // Same early-exit weighted distance as in BuildBinnedPalette. Starting from entry
                // 0 means a color is always assigned some index.
                int v = (PaletteFactory.AbsoluteValue((paletteColorList[0] & 16711680) - (col & 16711680)) >> 16) * 30 + (PaletteFactory.AbsoluteValue((paletteColorList[0] & 65280) - (col & 65280)) >> 8) * 59 + PaletteFactory.AbsoluteValue((paletteColorList[0] & 255) - (col & 255)) * 11;
                int min = v;
                for (int j = 1; j < danglingMarkFlowSplitting; ++j)
                {
                    int col2 = paletteColorList[j];
                    v = (PaletteFactory.AbsoluteValue((col2 & 65280) - (col & 65280)) >> 8) * 59;
                    if (v < min)
                    {
                        v += (PaletteFactory.AbsoluteValue((col2 & 16711680) - (col & 16711680)) >> 16) * 30;
                        if (v < min)
                        {
                            v += PaletteFactory.AbsoluteValue((col2 & 255) - (col & 255)) * 11;
                            if (v < min)
                            {
                                min = v;
                                index = j;
                            }
                        }
                    }
                }

                // Add throws if a color appears twice in the distinct-color list.
                newPixelIndexes.Add(col, (byte)(foundTransparency ? index + 1 : index));
            }
            if (foundTransparency)
            {
                // Slot 0 gets the transparent entry and the clusters move up by one, matching the
                // indices stored above.
                int[] extendedColors = new int[paletteColorList.Length + 1];
                extendedColors[0] = 16777215;
                Array.Copy(paletteColorList, 0, extendedColors, 1, paletteColorList.Length);
                return new Vintasoft.Imaging.Palette(extendedColors);
            }
            return new Vintasoft.Imaging.Palette(paletteColorList);
        }

        /// <summary>
        /// Branch-free absolute value: value &gt;&gt; 31 is 0 for non-negative and -1 for negative
        /// input. For -5, (-5 ^ -1) - (-1) = 4 + 1 = 5. Callers pass differences of masked
        /// channels, at most 0xFF0000 in size, so int.MinValue never arrives.
        /// </summary>
        private static int AbsoluteValue(int value)
        {
            return (value ^ value >> 31) - (value >> 31);
        }

        /// <summary>
        /// Builds a lookup from each source palette index to the nearest index in the target
        /// palette. Position i of the result gives the new index for old index i. Returns null when
        /// the image palette has no entries.
        /// </summary>
        internal static byte[] MapImagePaletteIndices(Vintasoft.Imaging.Palette palette, Vintasoft.Imaging.VintasoftImage image)
        {
            if (image.Palette.ColorCount > 0)
            {
                int[] paletteArray = image.Palette.GetAsArray();
                byte[] items = new byte[image.Palette.ColorCount];
                for (int i = 0; i < image.Palette.ColorCount; i++)
                {
                    items[i] = palette.FindNearestColorIndex(paletteArray[i]);
                }
                return items;
            }
            return null;
        }

        /// <summary>
        /// Copies the smaller source palette into the start of a palette sized for the larger
        /// target format.
        /// </summary>
        private static Vintasoft.Imaging.Palette ExpandPalette(Vintasoft.Imaging.VintasoftImage image, Vintasoft.Imaging.PixelFormat newPixelFormat)
        {
            Vintasoft.Imaging.Palette palette = PaletteFactory.CreateEmptyPalette(newPixelFormat);
            palette.SetColors(image.Palette.GetAsArray());
            return palette;
        }

        /// <summary>
        /// Returns 2, 16 or 256 entries for the indexed formats. It returns null for any other
        /// format, including Gray8.
        /// </summary>
        private static Vintasoft.Imaging.Palette CreateEmptyPalette(Vintasoft.Imaging.PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case Vintasoft.Imaging.PixelFormat.Indexed1:
                case Vintasoft.Imaging.PixelFormat.BlackWhite:
                    return new Vintasoft.Imaging.Palette(2);
                case Vintasoft.Imaging.PixelFormat.Indexed4:
                    return new Vintasoft.Imaging.Palette(16);
                case Vintasoft.Imaging.PixelFormat.Indexed8:
                    return new Vintasoft.Imaging.Palette(256);
            }
            return null;
        }

        /// <summary>
        /// Counts pixels per source palette index, then groups entries whose colors share high bits
        /// per channel. It fills each new slot with the pixel-weighted mean of the next fullest
        /// group.
        /// </summary>
        private static Vintasoft.Imaging.Palette ReducePalette(Vintasoft.Imaging.VintasoftImage image, Vintasoft.Imaging.PixelFormat newPixelFormat)
        {
            int width = image.Width;
            int height = image.Height;
            bool isIndexed4 = image.PixelFormat == Vintasoft.Imaging.PixelFormat.Indexed4;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
            Vintasoft.Imaging.PixelManipulator manipulator = image.GetPixelManipulator();
            manipulator.LockPixels(rect, Vintasoft.Imaging.BitmapLockMode.Read);
            // Indexed4 rows are unpacked to one byte per pixel, so the buffer needs twice the
            // packed stride.
            int bufferLength = isIndexed4 ? (Math.Abs(manipulator.Stride) * 2) : Math.Abs(manipulator.Stride);
            byte[] buffer = new byte[bufferLength];
            int[] paletteArray = image.Palette.GetAsArray();
            int oldColorCount = image.Palette.ColorCount;
            int[] numberOfPixels = new int[oldColorCount];
            for (int i = 0; i < height; i++)
            {
                if (isIndexed4)
                {
                    manipulator.ReadIndexed4Row(width, i, buffer);
                }
                else
                {
                    manipulator.ReadRowData(i, buffer);
                }
                for (int k = 0; k < width; k++)
                {
                    // Each byte read is used directly as a palette index, so its pixel is counted
                    // against that entry.
                    numberOfPixels[buffer[k]]++;
                }
            }
            manipulator.UnlockPixels();
            image.ClosePixelManipulator(false);
            System.Collections.Generic.List<System.Collections.Generic.List<int>> list = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
            bool[] markColors = new bool[oldColorCount];
            // Greedy grouping: each unmarked entry starts a group and takes every later unmarked
            // entry that matches it. Matching means equal bit fields, so the groups split the
            // palette exactly, with at most 64 groups for 2 bits per channel.
            for (int j = 0; j < oldColorCount; j++)
            {
                if (!markColors[j])
                {
                    System.Collections.Generic.List<int> item = new System.Collections.Generic.List<int>();
                    item.Add(j);
                    markColors[j] = true;
                    for (int k = j + 1; k < oldColorCount; k++)
                    {
                        if (!markColors[k] && HaveSameHigh2Bits(paletteArray[j], paletteArray[k]))
                        {
                            item.Add(k);
                            markColors[k] = true;
                        }
                    }
                    list.Add(item);
                }
            }
            Vintasoft.Imaging.Palette newPalette = PaletteFactory.CreateEmptyPalette(newPixelFormat);
            newPalette.GetAsArray();
            int newColorCount = newPalette.ColorCount;
            // Too few coarse groups would leave slots unfilled, so grouping is redone on the top 5
            // bits per channel, which yields more and smaller groups.
            if (list.Count < newColorCount)
            {
                list = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
                markColors = new bool[oldColorCount];
                for (int j = 0; j < oldColorCount; j++)
                {
                    if (!markColors[j])
                    {
                        System.Collections.Generic.List<int> item = new System.Collections.Generic.List<int>();
                        item.Add(j);
                        markColors[j] = true;
                        for (int k = j + 1; k < oldColorCount; k++)
                        {
                            if (!markColors[k] && HaveSameHigh5Bits(paletteArray[j], paletteArray[k]))
                            {
                                item.Add(k);
                                markColors[k] = true;
                            }
                        }
                        list.Add(item);
                    }
                }
            }
            // Each group's total pixel count decides its rank and is the divisor of its mean
            // color.
            int[] groupPixelCounts = new int[list.Count];
            for (int k = 0; k < list.Count; k++)
            {
                for (int i = 0; i < list[k].Count; i++)
                {
                    groupPixelCounts[k] += numberOfPixels[list[k][i]];
                }
            }
            // Each slot takes the group with the most pixels; ties keep the lowest group index.
            for (int i = 0; i < newColorCount; i++)
            {
                int maxCount = 0;
                int groupIndex = 0;
                for (int m = 0; m < list.Count; m++)
                {
                    if (groupPixelCounts[m] > maxCount)
                    {
                        maxCount = groupPixelCounts[m];
                        groupIndex = m;
                    }
                }
                float red = 0f;
                float green = 0f;
                float blue = 0f;
                int pixelCount = 0;
                for (int k = 0; k < list[groupIndex].Count; k++)
                {
                    int number = list[groupIndex][k];
                    // FromArgb reads R from bits 16 to 23, G from bits 8 to 15 and B from bits 0
                    // to 7, and each is weighted by how many pixels use that entry.
                    System.Drawing.Color color = System.Drawing.Color.FromArgb(paletteArray[number]);
                    red += color.R * numberOfPixels[number];
                    green += color.G * numberOfPixels[number];
                    blue += color.B * numberOfPixels[number];
                    pixelCount += numberOfPixels[number];
                }
                red /= (float)pixelCount;
                green /= (float)pixelCount;
                blue /= (float)pixelCount;
                byte redByte = (byte)Math.Round((double)red);
                byte greenByte = (byte)Math.Round((double)green);
                byte blueByte = (byte)Math.Round((double)blue);
                int argb = -16777216 | (redByte << 16) | (greenByte << 8) | blueByte;
                newPalette.SetColor(i, argb);
                // Zeroing the used group keeps it out of later picks.
                groupPixelCounts[groupIndex] = 0;
            }
            return newPalette;
        }

        /// <summary>
        /// Copies colors one-to-one, forcing alpha to opaque. Slots beyond oldPalette.Length stay
        /// 0. Add throws if a color repeats, so oldPalette must hold distinct values.
        /// </summary>
        private static Vintasoft.Imaging.Palette CopyPalette(int[] oldPalette, int newLength, out System.Collections.Generic.Dictionary<int, byte> newPixelIndexes)
        {
            int length = oldPalette.Length;
            int[] items = new int[newLength];
            newPixelIndexes = new System.Collections.Generic.Dictionary<int, byte>();
            for (int i = 0; i < length; i++)
            {
                int key = oldPalette[i];
                items[i] = key | -16777216;
                newPixelIndexes.Add(key, (byte)i);
            }
            return new Vintasoft.Imaging.Palette(items);
        }

        /// <summary>
        /// Same as CopyPalette but shifted by one, with slot 0 holding 0xFFFFFF with alpha zero.
        /// The caller ensures oldPalette.Length is at most newLength - 1.
        /// </summary>
        private static Vintasoft.Imaging.Palette CopyPaletteWithTransparency(int[] oldPalette, int newLength, out System.Collections.Generic.Dictionary<int, byte> newPixelIndexes)
        {
            int length = oldPalette.Length;
            int[] items = new int[newLength];
            newPixelIndexes = new System.Collections.Generic.Dictionary<int, byte>();
            items[0] = 0xffffff;
            for (int i = 0; i < length; i++)
            {
                int key = oldPalette[i];
                items[i + 1] = key | -16777216;
                newPixelIndexes.Add(key, (byte)(i + 1));
            }
            return new Vintasoft.Imaging.Palette(items);
        }

        /// <summary>
        /// Compares bits 19 to 23, 11 to 15 and 3 to 7, which are the top 5 bits of each of the
        /// three color bytes. Alpha is ignored.
        /// </summary>
        private static bool HaveSameHigh5Bits(int first, int second)
        {
            return ((((first >> 0x13) & 0x1f) == ((second >> 0x13) & 0x1f)) &&
                    (((first >> 11) & 0x1f) == ((second >> 11) & 0x1f))) &&
                    (((first >> 3) & 0x1f) == ((second >> 3) & 0x1f));
        }

        /// <summary>
        /// Compares bits 22 to 23, 14 to 15 and 6 to 7, which are the top 2 bits of each color
        /// byte, giving at most 4·4·4 = 64 distinct keys.
        /// </summary>
        private static bool HaveSameHigh2Bits(int first, int second)
        {
            return ((((first >> 0x16) & 3) == ((second >> 0x16) & 3)) &&
                    (((first >> 14) & 3) == ((second >> 14) & 3))) &&
                    (((first >> 6) & 3) == ((second >> 6) & 3));
        }
    }
}
