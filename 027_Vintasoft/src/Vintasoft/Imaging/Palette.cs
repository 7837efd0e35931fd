using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.Codecs;

using ColorConversion;


namespace Vintasoft.Imaging
{
    /// <summary>
    /// Defines a palette to be used with <b>Bitmap</b>.
    /// </summary>
    [TypeConverterAttribute(typeof(PaletteConverter))]
    public sealed class Palette
    {

        #region Fields

        // array of the color values
        private int[] _entries;

        // count of colors in the palette
        private int _colorCount;

        // count of unique colors in the palette
        private int _uniqueColorCount;

        // event that occurs when palette is changed
        private EventHandler _paletteChanged;

        // integer for black color (A=255, R=0, G=0, B=0)
        static int _black = unchecked((int)0xFF000000);
        // integer for white color (A=255, R=255, G=255, B=255)
        static int _white = unchecked((int)0xFFFFFFFF);

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Palette"/> class.
        /// </summary>
        public Palette()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Palette"/> class with
        /// specified color palette.
        /// </summary>
        /// <param name="palette">A color palette.</param>
        public Palette(ColorPalette palette)
        {
            // Takes the colour count from the source table, which SetFromColorPalette may round up
            // to 2, 16 or 256 with the extra entries left zero.
            SetFromColorPalette(palette);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Palette"/> class with
        /// specified palette.
        /// </summary>
        /// <param name="palette">A palette.</param>
        public Palette(Palette palette)
        {
            // A null source throws ArgumentException here rather than a NullReferenceException on
            // the next line.
            if (palette == null)
                throw new ArgumentException(StringTable.PaletteIsNull());
            // Copies only the first ColorCount entries into an array of exactly that length, so
            // the copy shares no storage with the source.
            _colorCount = palette.ColorCount;
            _entries = new int[_colorCount];
            if (_colorCount > 0)
                Array.Copy(palette._entries, _entries, _colorCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Palette"/> class with
        /// specified array of color values.
        /// </summary>
        /// <param name="colors">A array of color values.</param>
        public Palette(int[] colors)
        {
            // The array is copied, so later changes to the caller's array do not reach this
            // palette.
            _colorCount = colors.Length;
            _entries = new int[_colorCount];
            Array.Copy(colors, _entries, _colorCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Palette"/> class with
        /// specified count of colors.
        /// </summary>
        /// <param name="colorCount">The color count.</param>
        internal Palette(int colorCount)
        {
            // All entries start as 0, which is transparent black, until colours are set.
            _colorCount = colorCount;
            _entries = new int[_colorCount];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Palette"/> class with
        /// default palette for specified pixel format.
        /// </summary>
        internal Palette(PixelFormat pixelFormat)
        {
            // Only BlackWhite and Gray8 get real colours; the other indexed formats get a table of
            // the right size filled with zeros, and unknown formats get an empty table.
            switch (pixelFormat)
            {
                case PixelFormat.Indexed1:
                    _colorCount = 2;
                    break;

                case PixelFormat.BlackWhite:
                    _colorCount = 2;
                    SetBlackWhite();
                    break;

                case PixelFormat.Indexed4:
                    _colorCount = 16;
                    break;

                case PixelFormat.Indexed8:
                    _colorCount = 256;
                    break;

                case PixelFormat.Gray8:
                    _colorCount = 256;
                    SetGrayscale(256);
                    break;

                default:
                    _colorCount = 0;
                    break;
            }
            // SetBlackWhite and SetGrayscale already assign _entries, so the array is allocated
            // here only for the formats that did not fill it.
            if (_entries == null)
                _entries = new int[_colorCount];
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the count of colors in this <see cref="Palette"/>.
        /// </summary>
        public int ColorCount
        {
            get
            {
                return _colorCount;
            }
        }

        /// <summary>
        /// Gets the count of unique colors in this <see cref="Palette"/>.
        /// </summary>
        public int UniqueColorCount
        {
            get
            {
                // Zero means "not yet counted"; OnPaletteChanged resets it so the next read
                // recounts. A non-empty palette always has at least one unique colour, so a real
                // count is never confused with the marker.
                if (_uniqueColorCount == 0)
                    _uniqueColorCount = GetUniqueColorCount();
                return _uniqueColorCount;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Palette"/> is
        /// a black-white palette (that has "Black" and "White" colors).
        /// </summary>
        public bool IsBlackWhite
        {
            get
            {
                // Requires exactly opaque black at index 0 and opaque white at index 1; a black
                // with a different alpha does not count.
                if (_colorCount != 2)
                    return false;
                if (_entries[0] != _black)
                    return false;
                if (_entries[1] != _white)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Palette"/> is
        /// an inverted black-white palette (that has "White" and "Black" colors).
        /// </summary>
        public bool IsBlackWhiteInverted
        {
            get
            {
                if (_colorCount != 2)
                    return false;
                if (_entries[0] != _white)
                    return false;
                if (_entries[1] != _black)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Palette"/> is grayed palette.
        /// </summary>
        public bool IsGray
        {
            get
            {
                // Only a 256-entry table whose index i holds opaque gray i counts, so a 16-level
                // gray table is not gray here.
                if (_colorCount != 256)
                    return false;
                for (int col = 0; col < _colorCount; col++)
                {
                    if (_entries[col] != (unchecked((int)0xFF000000) | (col << 16) | (col << 8) | col))
                        return false;
                }
                return true;
            }
        }
        #endregion



        #region Methods

        #region PUBLIC

        #region STATIC

        /// <summary>
        /// Creates the black-white palette that has "Black" and "White" colors.
        /// </summary>
        public static Palette CreateBlackWhitePalette()
        {
            return new Palette(new int[] { _black, _white });
        }

        /// <summary>
        /// Creates the inverted black-white palette that has "White" and "Black" colors.
        /// </summary>
        public static Palette CreateInvertedBlackWhitePalette()
        {
            return new Palette(new int[] { _white, _black });
        }

        /// <summary>
        /// Creates a grayscale palette with 256 colors.
        /// </summary>
        public static Palette CreateGrayscalePalette()
        {
            return CreateGrayscalePalette(256);
        }

        /// <summary>
        /// Creates a grayscale palette.
        /// </summary>
        /// <param name="colorsCount">The count of colors.</param>
        public static Palette CreateGrayscalePalette(int colorsCount)
        {
            // Only 2, 4, 16 and 256 are accepted; other counts throw after the array is allocated,
            // and counts below 1 fail on the index 0 write.
            int[] colors = new int[colorsCount];

            colors[0] = unchecked((int)0xFF000000);
            if (colorsCount == 2)
            {
                colors[1] = unchecked((int)0xFFFFFFFF);
            }
            else if (colorsCount == 4)
            {
                // Steps of 85 give 0, 85, 170, 255, so the last entry is pure white.
                for (int i = 1, grayLevel = 85; i < 4; i++, grayLevel += 85)
                    colors[i] = unchecked((int)0xFF000000) | (grayLevel << 16) | (grayLevel << 8) | grayLevel;
            }
            else if (colorsCount == 16)
            {
                // Steps of 17 give 0, 17, ... 255 over 16 entries, since 15 × 17 = 255.
                for (int i = 1, grayLevel = 17; i < 16; i++, grayLevel += 17)
                    colors[i] = unchecked((int)0xFF000000) | (grayLevel << 16) | (grayLevel << 8) | grayLevel;
            }
            else if (colorsCount == 256)
            {
                for (int i = 1; i < 256; i++)
                    colors[i] = unchecked((int)0xFF000000) | (i << 16) | (i << 8) | i;
            }
            else
                throw new ArgumentOutOfRangeException(StringTable.ParameterColorsCountInvalid());
            return new Palette(colors);
        }

        /// <summary>
        /// Creates an inverted grayscale palette.
        /// </summary>
        /// <param name="colorsCount">The count of colors.</param>
        public static Palette CreateInvertedGrayscalePalette(int colorsCount)
        {
            int[] colors = new int[colorsCount];

            colors[0] = unchecked((int)0xFFFFFFFF);
            if (colorsCount == 2)
            {
                colors[1] = unchecked((int)0xFF000000);
            }
            else if (colorsCount == 4)
            {
                // Index 0 is already white, so this continues downward: 170, 85, 0.
                for (int i = 1, grayLevel = 170; i < 4; i++, grayLevel -= 85)
                    colors[i] = unchecked((int)0xFF000000) | (grayLevel << 16) | (grayLevel << 8) | grayLevel;
            }
            else if (colorsCount == 16)
            {
                // Continues downward from 0xEE (238) in steps of 17, ending at 0 at index 15.
                for (int i = 1, grayLevel = 0xEE; i < 16; i++, grayLevel -= 17)
                    colors[i] = unchecked((int)0xFF000000) | (grayLevel << 16) | (grayLevel << 8) | grayLevel;
            }
            else if (colorsCount == 256)
            {
                for (int i = 1; i < 256; i++)
                    colors[i] = unchecked((int)0xFF000000) | ((255 - i) << 16) | ((255 - i) << 8) | (255 - i);
            }
            else
                throw new ArgumentOutOfRangeException(StringTable.ParameterColorsCountInvalid());
            return new Palette(colors);
        }

        /// <summary>
        /// Merges both palettes.
        /// </summary>
        /// <param name="palette1">A first palette.</param>
        /// <param name="palette2">A second palette.</param>
        /// <returns>Array that contains merged palettes.</returns>
        public static int[] Union(Palette palette1, Palette palette2)
        {
            // Keeps the first appearance order: palette1's colours first, then new colours from
            // palette2, with no duplicates. The Contains check makes this quadratic in the total
            // colour count.
            List<int> entries = new List<int>();

            int[] entries1 = palette1.GetAsArray();
            int[] entries2 = palette2.GetAsArray();

            for (int i = 0; i < entries1.Length; i++)
            {
                if (!entries.Contains(entries1[i]))
                    entries.Add(entries1[i]);
            }

            for (int i = 0; i < entries2.Length; i++)
            {
                if (!entries.Contains(entries2[i]))
                    entries.Add(entries2[i]);
            }

            return entries.ToArray();
        }

        #endregion

        /// <summary>
        /// Returns <see cref="ColorPalette"/> for this <see cref="Palette"/>.
        /// </summary>
        /// <param name="colorPalette">Color palette that should be updated.</param>
        /// <returns>Color palette.</returns>
        public ColorPalette GetAsColorPalette(ColorPalette colorPalette)
        {
            int color;
            // Copies only as many entries as both tables hold; any remaining target entries keep
            // their old values.
            int entriesCount = Math.Min(_colorCount, colorPalette.Entries.Length);
            for (int i = 0; i < entriesCount; i++)
            {
                color = _entries[i];
                colorPalette.Entries[i] = Color.FromArgb(
                    (byte)((color >> 24) & 0xFF),
                    (byte)((color >> 16) & 0xFF),
                    (byte)((color >> 8) & 0xFF),
                    (byte)(color & 0xFF));
            }
            return colorPalette;
        }

        /// <summary>
        /// Returns a array that contains values of palette entries.
        /// </summary>
        /// <returns>A array that contains values of palette entries.</returns>
        public int[] GetAsArray()
        {
            int[] colors = new int[_colorCount];
            if (_colorCount > 0)
                Array.Copy(_entries, colors, _colorCount);
            return colors;
        }

        /// <summary>
        /// Inverts this palette (inverted one of all components
        /// of all color values in palette).
        /// </summary>
        public void Invert()
        {
            for (int i = 0; i < _colorCount; i++)
            {
                // Flips only the RGB bits and keeps alpha; for example, 0xFF102030 becomes
                // 0xFFEFDFCF.
                _entries[i] = _entries[i] ^ 0xFFFFFF;
            }
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Converts the colors of this palette to gray colors.
        /// </summary>
        public void ConvertToGrayColors()
        {
            for (int i = 0; i < _colorCount; i++)
            {
                int entry = _entries[i];
                int a = entry & unchecked((int)0xFF000000);
                int r = ColorBase.GetBrightness(entry);
                // Keeps the original alpha and puts the brightness into all three channels.
                _entries[i] = a | r | (r << 8) | (r << 16);
            }
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Converts the colors of this palette to black-white colors.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// <see cref="Palette.ColorCount"/> is not equal to 2.
        /// </exception>
        public void ConvertToBlackWhiteColors()
        {
            // Only a two-colour table can be mapped to black and white.
            if (_colorCount != 2)
                throw new InvalidOperationException();

            int color1Brightness = ColorBase.GetBrightness(_entries[0]);
            int color2Brightness = ColorBase.GetBrightness(_entries[1]);

            // The darker entry becomes black and the other becomes white, so pixel indexes keep
            // their light or dark meaning. Ties go to black at index 0. This method raises
            // Changed, which also resets the cached unique count.
            if (color1Brightness <= color2Brightness)
            {
                _entries[0] = _black;
                _entries[1] = _white;
            }
            else
            {
                _entries[0] = _white;
                _entries[1] = _black;
            }
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Gets the color in index specified palette.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Color of index specified palette.</returns>
        public int GetColor(int index)
        {
            return _entries[index];
        }

        /// <summary>
        /// Sets different color for index specified palette.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void SetColor(int index, int value)
        {
            _entries[index] = value;
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Sets different colors for this palette.
        /// </summary>
        /// <param name="colors">Colors to set.</param>
        public void SetColors(int[] colors)
        {
            // A palette made with the parameterless constructor has no array, so this call is
            // ignored for it.
            if (_entries == null)
                return;
            // Clears the table first, so entries not covered by a shorter colors array become 0.
            // The table's size never changes here.
            Array.Clear(_entries, 0, _entries.Length);
            Array.Copy(colors, _entries, Math.Min(_entries.Length, colors.Length));
            OnPaletteChanged(EventArgs.Empty);
        }

        #region Object

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/>
        /// is equal to the current <see cref="Palette"/>.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="System.Object"/> to compare
        /// with the current <see cref="Palette"/>.
        /// </param>
        /// <returns>
        /// True if the specified <see cref="System.Object"/>
        /// is equal to the current <see cref="Palette"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            Palette palette = obj as Palette;
            if (palette != null)
            {
                // Colours must match by position; the same set of colours in a different order is
                // not equal.
                if (palette.ColorCount != _colorCount)
                    return false;
                for (int i = 0; i < _colorCount; i++)
                {
                    if (_entries[i] != palette._entries[i])
                        return false;
                }
                return true;
            }
            // Also compares equal to a GDI+ ColorPalette with the same ARGB values in the same
            // order.
            ColorPalette colorPalette = obj as ColorPalette;
            if (colorPalette != null)
            {
                if (colorPalette.Entries.Length != _colorCount)
                    return false;
                for (int i = 0; i < _colorCount; i++)
                {
                    if (_entries[i] != colorPalette.Entries[i].ToArgb())
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a hash code for this <see cref="Palette"/>.
        /// </summary>
        /// <returns>
        /// A hash code for this <see cref="Palette"/>
        /// suitable for use in hashing algorithms and data structures
        /// like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        public Palette Clone()
        {
            return new Palette(this);
        }

        /// <summary>
        /// Finds the index of the specified color in the palette.
        /// </summary>
        /// <param name="color">The color that should be found.</param>
        /// <returns>The palette index of the specified color;-1 if the color is not in the palette.</returns>
        public int FindColorIndex(int color)
        {
            // Searches the whole backing array, not just ColorCount entries, and returns the first
            // match when a colour appears more than once.
            if (_entries != null)
            {
                for (int i = 0; i < _entries.Length; i++)
                    if (_entries[i] == color)
                        return i;
            }
            return -1;
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Find near to specified RGB color index in palette.
        /// </summary>
        /// <param name="rgb">The RGB color.</param>
        /// <returns>Index of near color in palette.</returns>
        internal byte FindNearestColorIndex(int rgb)
        {
            // Alpha is ignored; only the R, G and B bytes are compared.
            byte color1 = (byte)(rgb >> 16);
            byte color2 = (byte)(rgb >> 8);
            byte color3 = (byte)rgb;

            byte nearIndex = 0;
            int nearValue = int.MaxValue;

            int val = 0;
            int[] entries = _entries;
            for (int i = 0; i < entries.Length; i++)
            {
                int entry = entries[i];
                byte col1 = (byte)(entry >> 16);
                byte col2 = (byte)(entry >> 8);
                byte col3 = (byte)(entry);

                // Weighted absolute difference using 30/59/11 weights for red, green and blue. For
                // example, a pure red difference of 10 scores 300.
                val = 30 * Math.Abs(col1 - color1) + 59 * Math.Abs(col2 - color2) + 11 * Math.Abs(col3 - color3);

                // An exact RGB match ends the search early.
                if (val == 0)
                    return (byte)i;

                // Strict comparison keeps the lowest index among equally near colours. The (byte)
                // cast means indexes above 255 wrap around.
                if (nearValue > val)
                {
                    nearValue = val;
                    nearIndex = (byte)i;
                }
            }
            return nearIndex;
        }

        /// <summary>
        /// Sets the black-white palette.
        /// </summary>
        internal void SetBlackWhite()
        {
            _colorCount = 2;
            _entries = new int[] { _black, _white };
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Keeps the size of the palette and makes entry 0 black and every other entry white, for
        /// an indexed image whose pixels are 0 (black) or 1 (white).
        /// </summary>
        internal void MakeBlackWhite()
        {
            for (int i = 0; i < _colorCount; i++)
                _entries[i] = i == 0 ? _black : _white;
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the inverted black-white palette.
        /// </summary>
        internal void SetInvertedBlackWhite()
        {
            _colorCount = 2;
            _entries = new int[] { _white, _black };
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the grayed palette.
        /// </summary>
        /// <param name="colorsCount">The colors count.</param>
        internal void SetGrayscale(int colorsCount)
        {
            int[] res = new int[colorsCount]; // массив значений палитры
            int abr = unchecked((int)0xFF000000); // A=FF, r=0, g=0, b=0.  Альфа канал
            // The step is 256 / count, truncated: 256 colours give step 1 (0..255), and 16 colours
            // give step 16 (0..240), so the top entry is not pure white when there are fewer than
            // 256 colours.
            int k = (int)((float)256 / colorsCount);
            int kol;
            for (int i = 0; i < colorsCount; i++)
            {
                kol = i * k;
                res[i] = abr | (kol << 16) | (kol << 8) | kol;
            }
            _colorCount = colorsCount;
            _entries = res;
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Gets the palette that must be used for specified bit count per pixel.
        /// </summary>
        /// <param name="bitCount">The bit count per pixel.</param>
        /// <returns>The palette.</returns>
        internal static int[] CreateGrayscaleArray(int bitCount)
        {
            int[] palette = null;

            switch (bitCount)
            {
                case 1:
                    // These are opaque black (0xFF000000) and opaque white (0xFFFFFFFF) written as
                    // signed integers.
                    palette = new int[] { -16777216, -1 };
                    break;

                case 2:
                case 4:
                    {
                        int count = 1 << bitCount;
                        palette = new int[count];
                        palette[0] = unchecked((int)0xFF000000);
                        // The step is 255 / (count − 1): 85 for 2 bits and 17 for 4 bits, so the
                        // last entry reaches 255.
                        int grayed = 255 / (count - 1);
                        for (int i = 1; i < count; i++)
                        {
                            palette[i] = unchecked((int)0xFF000000) | (grayed << 16) | (grayed << 8) | grayed;
                            grayed += 255 / (count - 1);
                        }
                    }
                    break;

                case 8:
                    {
                        palette = new int[256];
                        for (int i = 0; i < palette.Length; i++)
                            palette[i] = unchecked((int)0xFF000000) | (i << 16) | (i << 8) | i;
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }

            return palette;
        }

        /// <summary>
        /// Sets the reversed grayed palette.
        /// </summary>
        /// <param name="colorsCount">The colors count.</param>
        internal void SetReversedGrayscale(int colorsCount)
        {
            int[] res = new int[colorsCount]; // массив значений палитры
            int abr = unchecked((int)0xFF000000); // A=FF, r=0, g=0, b=0.  Альфа канал
            // Same levels as SetGrayscale but stored in reverse, so index 0 holds the lightest
            // level (240 for 16 colours) and the last index holds black.
            int k = (int)((float)256 / colorsCount);
            int kol;
            for (int i = 0; i < colorsCount; i++)
            {
                kol = i * k;
                res[colorsCount - 1 - i] = abr | (kol << 16) | (kol << 8) | kol;
            }
            _colorCount = colorsCount;
            _entries = res;
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Clears a palette.
        /// </summary>
        internal void SetEmpty()
        {
            _colorCount = 0;
            _entries = new int[0];
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the color image palette for this palette.
        /// </summary>
        /// <param name="colorPalette">Color image palette.</param>
        internal void SetFromColorPalette(ColorPalette colorPalette)
        {
            int count = colorPalette.Entries.Length;
            _colorCount = count;
            if (_colorCount == 0)
            {
                _entries = new int[0];
                return;
            }
            // Entries are copied as given, but the table is padded with zeros up to 2, 16 or 256.
            // A count of 3 to 15 becomes 16, and 17 to 255 becomes 256; other counts are kept.
            if (_colorCount > 0 && _colorCount < 2)
                _colorCount = 2;
            if (_colorCount > 2 && _colorCount < 16)
                _colorCount = 16;
            else if (_colorCount > 16 && _colorCount < 256)
                _colorCount = 256;
            _entries = new int[_colorCount];
            for (int i = 0; i < count; i++)
                _entries[i] = colorPalette.Entries[i].ToArgb();
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the color image palette for this palette.
        /// </summary>
        /// <param name="colors">The colors.</param>
        internal void ReplaceColors(int[] colors)
        {
            _colorCount = colors.Length;
            _entries = new int[_colorCount];
            Array.Copy(colors, _entries, _colorCount);
            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Loads the palette colors from 16-bit red, green and blue planes.
        /// </summary>
        /// <param name="colors">Red, green and blue planes, one after another.</param>
        internal void LoadFromUInt16Planes(ushort[] colors)
        {
            // Fills only the first colors.Length / 3 entries, which must not exceed the table
            // size. This method does not raise Changed.
            if (_colorCount == 0)
                return;

            // The input is three planes one after another: red, then green, then blue. Each plane
            // holds colors.Length / 3 values, and any extra values are ignored.
            int colorCount = colors.Length / 3;
            int offset1 = colorCount;
            int offset2 = colorCount * 2;
            int app = unchecked((int)0xFF000000);
            for (int i = 0; i < colorCount; i++)
            {
                // Keeps the high byte of each 16-bit value, so 0xFFFF becomes 255. Alpha is forced
                // to opaque.
                byte red = (byte)(colors[i] >> 8);
                byte green = (byte)(colors[offset1 + i] >> 8);
                byte blue = (byte)(colors[offset2 + i] >> 8);
                _entries[i] = app | (red << 16) | (green << 8) | blue;
            }
        }

        /// <summary>
        /// Gets the palette as 16-bit red, green and blue planes.
        /// </summary>
        /// <returns>Red, green and blue planes, one after another.</returns>
        internal ushort[] GetAsUInt16Planes()
        {
            if (_colorCount < 0)
                return null;

            // Scales each 8-bit channel to 16 bits as value × 65535 / 255, so 255 becomes 65535
            // and 128 becomes 32896.
            ushort[] imagePalette = new ushort[_colorCount * 3];
            int offset1 = _colorCount;
            int offset2 = _colorCount * 2;
            int entry;
            float red;
            float green;
            float blue;
            float max = 0xFFFF;
            for (int i = 0; i < _colorCount; i++)
            {
                entry = _entries[i];
                red = (entry >> 16) & 0xFF;
                imagePalette[i] = (ushort)((max * red) / 0xFF);
                green = (entry >> 8) & 0xFF;
                imagePalette[offset1 + i] = (ushort)((max * green) / 0xFF);
                blue = (entry) & 0xFF;
                imagePalette[offset2 + i] = (ushort)((max * blue) / 0xFF);

            }
            return imagePalette;
        }

        /// <summary>
        /// Reverses entries of this palette.
        /// </summary>
        internal void ReverseColors()
        {
            // Reverses the whole backing array in place without raising Changed.
            Array.Reverse(_entries);
        }

        /// <summary>
        /// Sets the bitmap palette.
        /// </summary>
        /// <param name="bitmap">The destination bitmap.</param>
        internal void UpdateBitmapPalette(Bitmap bitmap)
        {
            switch (bitmap.PixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:

                    // get palette
                    ColorPalette colorPalette = bitmap.Palette;
                    // for each palette entry
                    int colorsCountToSet = Math.Min(colorPalette.Entries.Length, _colorCount);
                    // GDI+ returns a copy of the bitmap's palette, so the changed copy must be
                    // assigned back for the change to take effect.
                    for (int i = 0; i < colorsCountToSet; i++)
                    {
                        // set color for target bitmap
                        colorPalette.Entries[i] = Color.FromArgb(_entries[i]);
                    }

                    // set palette
                    bitmap.Palette = colorPalette;

                    break;
            }
        }

        /// <summary>
        /// Fits the pixel format by the palette.
        /// </summary>
        /// <param name="desiredFormat">A desired pixel format.</param>
        /// <returns>A fitted pixel format.</returns>
        internal PixelFormat GetCompatiblePixelFormat(PixelFormat desiredFormat)
        {
            // An empty palette imposes no limit, so the requested format is kept.
            if (_colorCount == 0)
                return desiredFormat;
            switch (desiredFormat)
            {
                // A two-colour table that is not pure black and white in either order cannot use
                // BlackWhite, so the general 1-bit indexed format is used instead.
                case PixelFormat.BlackWhite:
                    if (!this.IsBlackWhite && !this.IsBlackWhiteInverted)
                        return PixelFormat.Indexed1;
                    break;
                case PixelFormat.Indexed1:
                    if (this.IsBlackWhite || this.IsBlackWhiteInverted)
                        return PixelFormat.BlackWhite;
                    break;
                case PixelFormat.Indexed8:
                    // Switches between Indexed8 and Gray8 to match whether the table is exactly
                    // the 256-level gray ramp.
                    if (this.IsGray && _colorCount == 256)
                        return PixelFormat.Gray8;
                    break;
                case PixelFormat.Gray8:
                    if (!this.IsGray && _colorCount == 256)
                        return PixelFormat.Indexed8;
                    break;
            }
            return desiredFormat;
        }

        /// <summary>
        /// Gets the index of color that has alpha channel value equal to zero.
        /// </summary>
        /// <returns>
        /// The index of color that has alpha channel value equal to zero; -1 if
        /// palette does not contains colors that has alpha channel value equal to zero.
        /// </returns>
        internal int FindTransparentIndex()
        {
            for (int i = 0; i < _colorCount; i++)
            {
                // The arithmetic shift keeps the sign, so only entries whose alpha byte is 0 give
                // 0.
                if (_entries[i] >> 24 == 0)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Resets this palette.
        /// </summary>
        internal void InitializeBlackWhite()
        {
            // A table with fewer than 2 entries is replaced by a new two-entry black-and-white
            // table. Larger tables keep their size.
            if (_colorCount < 2)
            {
                SetBlackWhite();
                return;
            }
            // set "Black" color
            _entries[0] = _black;
            // set "White" color
            _entries[1] = _white;
            // for each RGB color
            for (int i = 2; i < _colorCount; i++)
            {
                // set color as transparent
                _entries[i] = 0;
            }

            OnPaletteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Gets bytes colors.
        /// </summary>
        /// <returns>Bytes colors.</returns>
        internal byte[] GetLuminanceBytes()
        {
            int[] colors = this.GetAsArray();
            int colorCount = colors.Length;
            byte[] bytesResult = new byte[colorCount];
            for (int i = 0; i < colorCount; i++)
            {
                bytesResult[i] = (byte)ColorBase.GetBrightness(colors[i]);
            }
            return bytesResult;
        }

        /// <summary>
        /// Gets integer colors.
        /// </summary>
        /// <returns>Integer colors.</returns>
        internal int[] GetLuminanceValues()
        {
            int[] colors = this.GetAsArray();
            int colorCount = colors.Length;
            int[] intRes = new int[colorCount];
            for (int i = 0; i < colorCount; i++)
            {
                // Converts each colour with RGBToARGB; unlike GetLuminanceBytes, no brightness is
                // computed.
                intRes[i] = ImageColors.ColorBase.RGBToARGB(colors[i]);
            }
            return intRes;
        }
        #endregion

        #region PRIVATE

        private void OnPaletteChanged(EventArgs args)
        {
            // Clears the cached unique-colour count before subscribers run, so handlers that read
            // UniqueColorCount get a fresh value.
            _uniqueColorCount = 0;
            if (_paletteChanged != null)
                _paletteChanged(this, args);
        }

        /// <summary>
        /// Gets a count of unique colors in this <see cref="Palette"/>.
        /// </summary>
        /// <returns>
        /// The count of unique colors in this <see cref="Palette"/>.
        /// </returns>
        private int GetUniqueColorCount()
        {
            // Linear Contains makes this quadratic; it runs at most once per change because the
            // result is cached.
            List<int> uniqueColors = new List<int>();
            for (int i = 0; i < _colorCount; i++)
            {
                if (!uniqueColors.Contains(_entries[i]))
                    uniqueColors.Add(_entries[i]);
            }
            return uniqueColors.Count;
        }

        #endregion

        #endregion



        #region Events

        /// <summary>
        /// Occurs when palette is changed.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                // A lock-free add: the new delegate is published only if no other thread changed
                // the field in the meantime, and the loop retries otherwise.
                EventHandler prevPaletteChanged = _paletteChanged;
                EventHandler currentPaletteChanged;
                do
                {
                    currentPaletteChanged = prevPaletteChanged;
                    EventHandler newPaletteChanged =
                        (EventHandler)Delegate.Combine(currentPaletteChanged, value);
                    prevPaletteChanged = System.Threading.Interlocked.CompareExchange(ref _paletteChanged, newPaletteChanged, currentPaletteChanged);
                } while (prevPaletteChanged != currentPaletteChanged);
            }
            remove
            {
                // Same compare-and-swap retry as add, so concurrent removes and adds do not lose
                // handlers.
                EventHandler prevPaletteChanged = _paletteChanged;
                EventHandler currentPaletteChanged;
                do
                {
                    currentPaletteChanged = prevPaletteChanged;
                    EventHandler newPaletteChanged =
                        (EventHandler)Delegate.Remove(currentPaletteChanged, value);
                    prevPaletteChanged = System.Threading.Interlocked.CompareExchange(ref _paletteChanged, newPaletteChanged, currentPaletteChanged);
                } while (prevPaletteChanged != currentPaletteChanged);
            }
        }

        #endregion
    }
}
