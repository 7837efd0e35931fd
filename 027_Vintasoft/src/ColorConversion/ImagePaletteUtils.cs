/*
 * Helpers for 8-bit indexed images used when building multi-frame output. Any colour whose top
 * (alpha) byte is 0 counts as transparent, and any two transparent colours are treated as equal.
 * MergePalettes is the main path. It converts non-indexed frames, gathers every colour actually
 * used, shrinks the set to at most 256 entries and hands the result to ConvertToPalette.
 * ConvertToPalette relies on ExtractUsedPalette, IsPaletteSubset, MakeOpaque and
 * SetPixelColorTransparent to remap frames while keeping one transparent entry.
 * TryCreateDifferenceImage and TryCropToDifference compare consecutive frames of equal size. Every
 * image these methods create is added to the caller's createdImages collection; the caller owns
 * those images, while input images are returned unchanged where possible.
 */
using System;
using System.Collections.Generic;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Filters;
using System.Drawing;
using Vintasoft.Imaging.Codecs.ImageFiles.Dib;
namespace ColorConversion
{
    internal class ImagePaletteUtils
    {
        internal const int ColorRgbMask = 16777215;
        internal const int MagentaArgb = -65281;
        /// <summary>
        /// Color.Transparent has an alpha of 0, so palette searches for this value match any fully
        /// transparent entry, whatever its RGB.
        /// </summary>
        internal static readonly int TransparentArgb = System.Drawing.Color.Transparent.ToArgb();

        private int activeIndex;

        internal ImagePaletteUtils()
        {
        }

        internal int ActiveIndex
        {
            get
            {
                return activeIndex;
            }
            set
            {
                activeIndex = value;
            }
        }

        /// <summary>
        /// Fills a new Bgra32 image with one colour. Each pixel is stored as the bytes blue, green,
        /// red, alpha.
        /// </summary>
        internal VintasoftImage CreateSolidColorImage(int width, int height, System.Drawing.Color color)
        {
            VintasoftImage image = new VintasoftImage(width, height, PixelFormat.Bgra32);
            PixelManipulator manipulator = image.OpenPixelManipulator();
            manipulator.LockPixels(new System.Drawing.Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite);
            byte alpha = color.A;
            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;
            byte[] row = new byte[manipulator.StrideLength];
            // Fills the whole stride rather than just width * 4 bytes, so the same row buffer can
            // be copied to every line as is.
            for (int i = 0; i < row.Length; i += 4)
            {
                row[i] = blue;
                row[i + 1] = green;
                row[i + 2] = red;
                row[i + 3] = alpha;
            }
            for (int y = 0; y < height; y++)
            {
                manipulator.WriteRowData(y, row, 0, row.Length);
            }
            manipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        /// <summary>
        /// Creates an Indexed8 image that copies the given palette and sets every pixel to one
        /// index.
        /// </summary>
        internal VintasoftImage CreateIndexedImage(int width, int height, Palette palette, int colorIndex)
        {
            VintasoftImage image = new VintasoftImage(width, height, PixelFormat.Indexed8);
            image.Palette.SetColors(palette.GetAsArray());
            PixelManipulator manipulator = image.OpenPixelManipulator();
            manipulator.LockPixels(new System.Drawing.Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite);
            // The cast wraps values outside 0–255. For example, -1 becomes 255 and 256 becomes 0.
            byte index = (byte)colorIndex;
            byte[] row = new byte[manipulator.StrideLength];
            // Only the first width bytes are set; any stride padding after them stays 0.
            for (int x = 0; x < width; x++)
            {
                row[x] = index;
            }
            for (int y = 0; y < height; y++)
            {
                manipulator.WriteRowData(y, row, 0, row.Length);
            }
            manipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        internal static int FindColorIndex(Palette palette, int color)
        {
            return FindColorIndexInPalette(palette, color, palette.ColorCount);
        }

        internal static int FindColorIndexInPalette(Palette palette, int color, int count)
        {
            return FindColorIndexInRange(palette.GetAsArray(), color, count);
        }

        internal static int FindColorIndexInArray(int[] colors, int color)
        {
            return FindColorIndexInRange(colors, color, colors.Length);
        }

        /// <summary>
        /// Returns the first matching index among the first count entries, or -1 if none matches.
        /// count is clamped to the array length, and a count of 0 or less always gives -1.
        /// </summary>
        internal static int FindColorIndexInRange(int[] colors, int color, int count)
        {
            if (count > colors.Length)
            {
                count = colors.Length;
            }
            // A transparent search colour matches the first entry with alpha 0, whatever the RGB
            // of either. For example, searching for TransparentArgb in [opaque black, 0x00000000]
            // returns 1. An opaque search colour needs an exact ARGB match.
            if ((color >> 24 & 255) == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    if ((colors[i] >> 24 & 255) == 0)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    if (colors[i] == color)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks position by position, like IsPaletteSubset, but reports where the two palettes
        /// differ. It returns -1 when palette is shorter, 0 when every non-transparent entry of
        /// subPalette equals the entry at the same index, and otherwise the 1-based index of the
        /// first difference. For example, a mismatch at index 0 returns 1.
        /// </summary>
        internal int FirstMismatchIndex(Palette palette, Palette subPalette)
        {
            if (palette.ColorCount < subPalette.ColorCount)
            {
                return -1;
            }
            int[] colors = palette.GetAsArray();
            int[] subColors = subPalette.GetAsArray();
            for (int i = 0; i < subColors.Length; i++)
            {
                if ((subColors[i] >> 24 & 255) != 0 && colors[i] != subColors[i])
                {
                    return i + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Checks that palette begins with subPalette, entry by entry at the same indices, with
        /// transparent entries of subPalette matching anything. It is not a set test: [A, B] does
        /// not contain [B], because B sits at index 0 in the sub-palette.
        /// </summary>
        internal bool IsPaletteSubset(Palette palette, Palette subPalette)
        {
            if (palette.ColorCount < subPalette.ColorCount)
            {
                return false;
            }
            int[] colors = palette.GetAsArray();
            int[] subColors = subPalette.GetAsArray();
            for (int i = 0; i < subColors.Length; i++)
            {
                if ((subColors[i] >> 24 & 255) != 0 && colors[i] != subColors[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens a pixel manipulator and locks the whole image on every call, then reads only row
        /// y. The returned value is the palette index at x.
        /// </summary>
        internal int GetPixelIndex(VintasoftImage image, int x, int y)
        {
            if (image.BitsPerPixel != 8)
            {
                throw new ArgumentException();
            }
            PixelManipulator manipulator = image.OpenPixelManipulator();
            manipulator.LockPixels(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            byte[] row = new byte[image.Width];
            manipulator.ReadRowDataUnsafe(y, row, 0, row.Length);
            manipulator.Close();
            image.ClosePixelManipulator(false);
            return row[x];
        }

        private void SetPixelColorTransparent(VintasoftImage image, int x, int y)
        {
            // Changes the palette entry, not the pixel. Every pixel that shares that index becomes
            // transparent.
            image.Palette.SetColor(GetPixelIndex(image, x, y), TransparentArgb);
        }

        /// <summary>
        /// Public form without a reference palette: it returns the used-prefix palette with the
        /// original colours and discards the transparent pixel position.
        /// </summary>
        internal Palette ExtractUsedPalette(VintasoftImage image)
        {
            int transparentX, transparentY;
            return ExtractUsedPalette(image, null, out transparentX, out transparentY);
        }

        /// <summary>
        /// Scans all pixels and marks which palette indices occur. The result has length highest
        /// used index + 1, so unused indices below the highest one still take a slot. transparentX
        /// and transparentY receive the position where the first transparent index was first seen,
        /// or stay -1.
        /// </summary>
        private Palette ExtractUsedPalette(VintasoftImage image, Palette referencePalette, out int transparentX, out int transparentY)
        {
            if (image.BitsPerPixel != 8)
            {
                throw new ArgumentException();
            }
            transparentX = -1;
            transparentY = -1;
            int transparentIndex = -1;
            int height = image.Height;
            int width = image.Width;
            int[] colors = image.Palette.GetAsArray();
            bool[] used = new bool[256];
            PixelManipulator manipulator = image.OpenPixelManipulator();
            manipulator.LockPixels(new System.Drawing.Rectangle(0, 0, width, height), BitmapLockMode.Read);
            byte[] row = new byte[width];
            for (int y = 0; y < height; y++)
            {
                manipulator.ReadRowDataUnsafe(y, row, 0, width);
                for (int x = 0; x < width; x++)
                {
                    if (!used[row[x]])
                    {
                        used[row[x]] = true;
                        int color = colors[row[x]];
                        // Checked only on an index's first occurrence, and only until one is
                        // found. The recorded pixel is therefore where the earliest-met
                        // transparent index first appears.
                        if (transparentX < 0 && (color >> 24 & 255) == 0)
                        {
                            transparentX = x;
                            transparentY = y;
                            transparentIndex = row[x];
                        }
                    }
                }
            }
            manipulator.Close();
            image.ClosePixelManipulator(false);

            // If the image has no pixels, nothing is marked, this ends at -1 and the resulting
            // palette is empty.
            int maxUsedIndex = 255;
            while (maxUsedIndex >= 0 && !used[maxUsedIndex])
            {
                maxUsedIndex--;
            }
            int[] result = new int[maxUsedIndex + 1];
            if (referencePalette != null)
            {
                // Unused slots are set to transparent, so IsPaletteSubset will not fail on colours
                // the image never shows.
                for (int i = 0; i < result.Length; i++)
                {
                    if (!used[i])
                    {
                        result[i] = TransparentArgb;
                    }
                    else
                    {
                        result[i] = colors[i];
                    }
                }
                // The transparent slot is given the first reference colour that no used index
                // already has. Its pixels then land on an entry of their own during conversion,
                // which ConvertToPalette afterwards turns back into transparency. If every
                // reference colour is taken, the slot keeps its own colour.
                if (transparentIndex >= 0)
                {
                    int replacement = result[transparentIndex];
                    int[] referenceColors = referencePalette.GetAsArray();
                    for (int i = 0; i < referenceColors.Length; i++)
                    {
                        int candidate = referenceColors[i];
                        bool isFree = true;
                        for (int j = 0; j < result.Length; j++)
                        {
                            if (used[j] && candidate == result[j])
                            {
                                isFree = false;
                                break;
                            }
                        }
                        if (isFree)
                        {
                            replacement = candidate;
                            break;
                        }
                    }
                    result[transparentIndex] = replacement;
                }
            }
            else
            {
                Array.Copy(colors, result, result.Length);
            }
            return new Palette(result);
        }

        /// <summary>
        /// True when every later image's palette fits the first one position by position. A single
        /// image always qualifies.
        /// </summary>
        internal bool HasUniformPalette(ImageCollection images)
        {
            if (images.Count == 1)
            {
                return true;
            }
            Palette palette = images[0].Palette;
            for (int i = 1; i < images.Count; i++)
            {
                if (!IsPaletteSubset(palette, images[i].Palette))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives every image one shared palette. Images that are not 8-bit are converted first and
        /// recorded in createdImages. A single image is returned without building a shared palette.
        /// </summary>
        internal ImageCollection MergePalettes(ImageCollection images, ImageCollection createdImages)
        {
            images = ConvertNonIndexedImages(images, createdImages);
            if (images.Count == 1)
            {
                return images;
            }
            Dictionary<int, bool> usedColors = new Dictionary<int, bool>();
            for (int i = 0; i < images.Count; i++)
            {
                foreach (int usedColor in GetUsedColors(images[i]))
                {
                    int color = usedColor;
                    // Every fully transparent colour is folded into TransparentArgb, so all
                    // transparency takes up one entry in the merged set.
                    if ((color >> 24 & 255) == 0)
                    {
                        color = TransparentArgb;
                    }
                    if (!usedColors.ContainsKey(color))
                    {
                        usedColors.Add(color, true);
                    }
                }
            }

            List<int> colors = new List<int>(usedColors.Keys);
            // Each pass removes a single colour until at most 256 remain, or until no removable
            // pair is found.
            while (colors.Count > 256)
            {
                int minDistance = 255;
                int removeIndex = -1;
                // Walks fixed pairs (n-1, n-2), (n-3, n-4) and so on from the end, skipping any
                // pair that contains the transparent colour. It keeps the pair with the smallest
                // distance below 255, and the later colour of that pair is the one removed.
                for (int i = colors.Count - 1; i >= 1; i -= 2)
                {
                    if (colors[i] != TransparentArgb && colors[i - 1] != TransparentArgb)
                    {
                        int distance = ColorDistance(colors[i], colors[i - 1]);
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            removeIndex = i;
                        }
                        // A distance of 1 is treated as good enough and stops the scan early.
                        if (minDistance == 1)
                        {
                            break;
                        }
                    }
                }
                if (removeIndex < 0)
                {
                    break;
                }
                colors.RemoveAt(removeIndex);
            }
            // Fallback truncation. Removing position 255 repeatedly keeps the first 255 colours
            // plus the last one. For example, from 258 colours, old entries 255 and 256 go and old
            // entry 257 becomes entry 255.
            while (colors.Count > 256)
            {
                colors.RemoveAt(255);
            }
            return ConvertToPalette(images, createdImages, new Palette(colors.ToArray()));
        }

        /// <summary>
        /// Largest single-channel difference, ignoring alpha. For example, RGB (10,20,30) against
        /// (13,18,30) gives max(3, 2, 0) = 3.
        /// </summary>
        private int ColorDistance(int color1, int color2)
        {
            int red = Math.Abs((color1 >> 16 & 255) - (color2 >> 16 & 255));
            int green = Math.Abs((color1 >> 8 & 255) - (color2 >> 8 & 255));
            int blue = Math.Abs((color1 & 255) - (color2 & 255));
            return Math.Max(Math.Max(red, green), blue);
        }

        /// <summary>
        /// Returns the palette colours of the indices the pixels actually use, in index order, with
        /// one entry per distinct index.
        /// </summary>
        private int[] GetUsedColors(VintasoftImage image)
        {
            if (image.BitsPerPixel != 8)
            {
                throw new ArgumentException();
            }
            int height = image.Height;
            int width = image.Width;
            int[] colors = image.Palette.GetAsArray();
            bool[] used = new bool[256];
            int usedCount = 0;
            PixelManipulator manipulator = image.OpenPixelManipulator();
            manipulator.LockPixels(new System.Drawing.Rectangle(0, 0, width, height), BitmapLockMode.Read);
            byte[] row = new byte[width];
            for (int y = 0; y < height; y++)
            {
                manipulator.ReadRowDataUnsafe(y, row, 0, width);
                for (int x = 0; x < width; x++)
                {
                    if (!used[row[x]])
                    {
                        used[row[x]] = true;
                        usedCount++;
                    }
                }
            }
            manipulator.Close();
            image.ClosePixelManipulator(false);
            int[] result = new int[usedCount];
            int resultIndex = 0;
            for (int i = 0; i < used.Length; i++)
            {
                if (used[i])
                {
                    result[resultIndex++] = colors[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Remaps each image to the given palette. An 8-bit image whose used colours already fit
        /// that palette position by position is passed through as the same instance. Every other
        /// image is cloned, converted and added to createdImages, so the inputs are never modified.
        /// </summary>
        internal ImageCollection ConvertToPalette(ImageCollection images, ImageCollection createdImages, Palette palette)
        {
            ImageCollection result = new ImageCollection();
            // One command instance is reused for every image, so all images convert against the
            // same palette.
            ChangePixelFormatToPaletteCommand command = new ChangePixelFormatToPaletteCommand(PixelFormat.Indexed8, palette);
            for (int i = 0; i < images.Count; i++)
            {
                VintasoftImage image = images[i];
                bool needConvert = false;
                int transparentX = -1;
                int transparentY = -1;
                Palette usedPalette = null;
                if (image.BitsPerPixel == 8)
                {
                    usedPalette = ExtractUsedPalette(image, palette, out transparentX, out transparentY);
                    needConvert = !IsPaletteSubset(palette, usedPalette);
                }
                else
                {
                    needConvert = true;
                }
                if (needConvert)
                {
                    image = (VintasoftImage)image.Clone();
                    if (usedPalette != null)
                    {
                        // Installs the adjusted used palette before conversion. Unused slots are
                        // transparent and the transparent slot holds a colour of its own, so
                        // conversion keeps those pixels apart from the rest.
                        image.Palette.SetColors(usedPalette.GetAsArray());
                    }
                    command.ExecuteInPlace(image);
                    createdImages.Add(image);
                    // After conversion, every entry is made fully opaque and then only the palette
                    // entry now used by the recorded pixel is set transparent. This leaves exactly
                    // one transparent index. The order matters: doing it the other way round would
                    // make that entry opaque again.
                    if (transparentX >= 0)
                    {
                        MakeOpaque(image.Palette);
                        SetPixelColorTransparent(image, transparentX, transparentY);
                    }
                }
                result.Add(image);
            }
            return result;
        }

        internal void MakeOpaque(Palette palette)
        {
            int[] colors = palette.GetAsArray();
            MakeArrayOpaque(colors);
            palette.SetColors(colors);
        }

        internal static void MakeArrayOpaque(int[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                // Sets the top byte to 255 and keeps the RGB. For example, 0x00FFFFFF becomes
                // 0xFFFFFFFF.
                colors[i] |= -16777216;
            }
        }

        /// <summary>
        /// Converts non-8-bit images to Indexed8 with a palette chosen by the command. Execute
        /// returns new images, which are added to createdImages; 8-bit images are passed through as
        /// they are.
        /// </summary>
        internal ImageCollection ConvertNonIndexedImages(ImageCollection images, ImageCollection createdImages)
        {
            ImageCollection result = new ImageCollection();
            ChangePixelFormatToPaletteCommand command = new ChangePixelFormatToPaletteCommand(PixelFormat.Indexed8);
            for (int i = 0; i < images.Count; i++)
            {
                VintasoftImage image = images[i];
                if (images[i].BitsPerPixel != 8)
                {
                    image = command.Execute(image);
                    createdImages.Add(image);
                }
                result.Add(image);
            }
            return result;
        }

        /// <summary>
        /// Builds a frame holding only what changed from previousImage to currentImage. Unchanged
        /// pixels get the current palette's transparent index. Both images must be 8-bit and the
        /// same size, and the previous palette must fit the current one position by position.
        /// Otherwise the method returns false and the out values keep their defaults. left and top
        /// stay 0 unless the result is cropped.
        /// </summary>
        internal bool TryCreateDifferenceImage(VintasoftImage previousImage, VintasoftImage currentImage, int colorCount, bool crop, out VintasoftImage differenceImage, out int left, out int top, out double changedPercent)
        {
            differenceImage = null;
            left = 0;
            top = 0;
            changedPercent = 0d;
            if (previousImage.BitsPerPixel != 8 || currentImage.BitsPerPixel != 8)
            {
                return false;
            }
            if (!IsPaletteSubset(currentImage.Palette, previousImage.Palette))
            {
                return false;
            }
            if (previousImage.Width != currentImage.Width || previousImage.Height != currentImage.Height)
            {
                return false;
            }
            int width = previousImage.Width;
            int height = previousImage.Height;
            // Only the first colorCount entries are searched for a transparent index.
            int transparentIndex = FindColorIndexInPalette(currentImage.Palette, TransparentArgb, colorCount);
            if (transparentIndex < 0)
            {
                // Without a transparent index, unchanged pixels cannot be blanked. The fallback
                // instead crops the current frame to the box around the changes, and
                // changedPercent becomes that box's share of the frame area rather than a pixel
                // count.
                if (TryCropToDifference(previousImage, currentImage, out differenceImage, out left, out top))
                {
                    changedPercent = differenceImage.Width * differenceImage.Height / (double)(width * height) * 100d;
                    return true;
                }
                return false;
            }

            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
            PixelManipulator currentManipulator = currentImage.OpenPixelManipulator();
            PixelManipulator previousManipulator = previousImage.OpenPixelManipulator();
            currentManipulator.LockPixels(rect, BitmapLockMode.Read);
            previousManipulator.LockPixels(rect, BitmapLockMode.Read);
            differenceImage = new VintasoftImage(width, height, PixelFormat.Indexed8);
            differenceImage.Palette.SetColors(currentImage.Palette.GetAsArray());
            PixelManipulator differenceManipulator = differenceImage.OpenPixelManipulator();
            differenceManipulator.LockPixels(rect, BitmapLockMode.Write);
            byte[] currentRow = new byte[width];
            byte[] previousRow = new byte[width];
            byte[] differenceRow = new byte[width];
            int changedPixelCount = 0;
            byte transparentPixel = (byte)transparentIndex;
            int previousTransparentIndex = FindColorIndex(previousImage.Palette, TransparentArgb);
            int minX = width;
            int minY = height;
            int maxX = 0;
            int maxY = 0;
            bool success = true;
            try
            {
                for (int y = 0; y < height; y++)
                {
                    currentManipulator.ReadRowDataUnsafe(y, currentRow, 0, width);
                    previousManipulator.ReadRowDataUnsafe(y, previousRow, 0, width);
                    for (int x = 0; x < width; x++)
                    {
                        byte pixel = currentRow[x];
                        // Transparency in the difference frame means 'unchanged'. A pixel that
                        // turns transparent over a non-transparent previous pixel therefore cannot
                        // be expressed, and the whole attempt fails. If the previous palette has
                        // no transparent entry, its index is -1, so any transparent current pixel
                        // fails.
                        if (pixel == transparentPixel && previousRow[x] != previousTransparentIndex)
                        {
                            success = false;
                            return false;
                        }
                        if (pixel != previousRow[x])
                        {
                            changedPixelCount++;
                            differenceRow[x] = pixel;
                            // Changed pixels that hold the transparent index are counted but do
                            // not widen the bounding box.
                            if (pixel != transparentPixel)
                            {
                                if (x < minX)
                                {
                                    minX = x;
                                }
                                if (y < minY)
                                {
                                    minY = y;
                                }
                                if (x > maxX)
                                {
                                    maxX = x;
                                }
                                if (y > maxY)
                                {
                                    maxY = y;
                                }
                            }
                        }
                        else
                        {
                            differenceRow[x] = transparentPixel;
                        }
                    }
                    differenceManipulator.WriteRowDataUnsafe(y, differenceRow, 0, width);
                }
            }
            finally
            {
                currentManipulator.Close();
                currentImage.ClosePixelManipulator(false);
                previousManipulator.Close();
                previousImage.ClosePixelManipulator(false);
                differenceManipulator.Close();
                differenceImage.ClosePixelManipulator(false);
                // This runs on the early return too: the partly written difference image is
                // disposed and the out value set to null. changedPercent is still filled in.
                if (!success)
                {
                    differenceImage.Dispose();
                    differenceImage = null;
                }
                // Percentage of pixels that differ. For example, 50 changed pixels in a 100×50
                // frame give 50 / 5000 * 100 = 1.
                changedPercent = changedPixelCount / (double)(width * height) * 100d;
            }

            if (crop)
            {
                // With no changes at all, the result is replaced by a 1×1 image holding the
                // transparent index.
                if (changedPixelCount == 0)
                {
                    differenceImage.Dispose();
                    differenceImage = CreateIndexedImage(1, 1, currentImage.Palette, transparentIndex);
                }
                else if (minX != 0 || minY != 0 || maxX != width - 1 || maxY != height - 1)
                {
                    left = minX;
                    top = minY;
                    CropCommand cropCommand = new CropCommand(new System.Drawing.Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1));
                    cropCommand.ExecuteInPlace(differenceImage);
                }
            }
            return true;
        }

        /// <summary>
        /// Crops currentImage to the box around the pixels that differ from previousImage. Both
        /// images are read with previousImage's width and height, and the cropped result is a new
        /// image owned by the caller.
        /// </summary>
        internal bool TryCropToDifference(VintasoftImage previousImage, VintasoftImage currentImage, out VintasoftImage croppedImage, out int left, out int top)
        {
            left = 0;
            top = 0;
            croppedImage = null;
            int width = previousImage.Width;
            int height = previousImage.Height;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
            PixelManipulator currentManipulator = currentImage.OpenPixelManipulator();
            PixelManipulator previousManipulator = previousImage.OpenPixelManipulator();
            currentManipulator.LockPixels(rect, BitmapLockMode.Read);
            previousManipulator.LockPixels(rect, BitmapLockMode.Read);
            byte[] currentRow = new byte[width];
            byte[] previousRow = new byte[width];
            int minX = width;
            int minY = height;
            int maxX = 0;
            int maxY = 0;
            int currentTransparentIndex = FindColorIndex(currentImage.Palette, TransparentArgb);
            int previousTransparentIndex = FindColorIndex(previousImage.Palette, TransparentArgb);
            // The transparency check below applies only when the current palette has a transparent
            // entry. Such a pixel fails unless the previous pixel holds the previous palette's
            // transparent index.
            bool hasTransparentColor = currentTransparentIndex >= 0;
            try
            {
                for (int y = 0; y < height; y++)
                {
                    currentManipulator.ReadRowDataUnsafe(y, currentRow, 0, width);
                    previousManipulator.ReadRowDataUnsafe(y, previousRow, 0, width);
                    for (int x = 0; x < width; x++)
                    {
                        if (hasTransparentColor && currentRow[x] == currentTransparentIndex && previousRow[x] != previousTransparentIndex)
                        {
                            return false;
                        }
                        if (currentRow[x] != previousRow[x])
                        {
                            if (x < minX)
                            {
                                minX = x;
                            }
                            if (y < minY)
                            {
                                minY = y;
                            }
                            if (x > maxX)
                            {
                                maxX = x;
                            }
                            if (y > maxY)
                            {
                                maxY = y;
                            }
                        }
                    }
                }
            }
            finally
            {
                currentManipulator.Close();
                currentImage.ClosePixelManipulator(false);
                previousManipulator.Close();
                previousImage.ClosePixelManipulator(false);
            }
            // Succeeds only when the box spans at least two columns and is smaller than the whole
            // frame. So no change (minX still equals the width), a change confined to one column,
            // or a change filling the frame all return false.
            if (minX < maxX & (minX != 0 || minY != 0 || maxX != width - 1 || maxY != height - 1))
            {
                left = minX;
                top = minY;
                CropCommand cropCommand = new CropCommand(new System.Drawing.Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1));
                croppedImage = cropCommand.Execute(currentImage);
                return true;
            }
            return false;
        }
    }
}
