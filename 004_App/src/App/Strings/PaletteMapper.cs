/*
 * Defines an abstract PDF palette mapper that turns color components into a Color and reports its
 * source color space, thresholds and entry count. A lookup subclass maps by entry index. The three
 * device color space instances are static, so every mapper shares them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace App.Strings
{
    #region PaletteMapper class

    // Base palette mapper converting color components to colors
    internal abstract class PaletteMapper : PdfObjectBase
    {
        private static DeviceColorSpace rgbColorSpace = new DeviceRgbColorSpace();
        private static DeviceColorSpace grayColorSpace = new DeviceGrayColorSpace();
        private static DeviceColorSpace cmykColorSpace = new DeviceCmykColorSpace();

        internal PaletteMapper(PdfDocument bp, gk m) : base(bp, m) 
        {
        }
        internal PaletteMapper() 
        {
        }

        #region Abstract
		internal abstract Color MapColor(float[] quant);

        [System.Runtime.CompilerServices.SpecialName]
        internal abstract PdfColorSpace GetSourceType();

        [System.Runtime.CompilerServices.SpecialName]
        internal abstract float[] GetThresholds();

        [System.Runtime.CompilerServices.SpecialName]
        internal abstract int GetEntryCount();
        #endregion
    } 
    #endregion

    internal partial class LookupPaletteMapper : PaletteMapper
    {
        /// <summary>
        /// Returns color of the palette entry specified by the first component
        /// </summary>
        /// <param name="quant">Array with 1 element</param>
        /// <returns></returns>
        internal override Color MapColor(float[] quant)
        {
            // Only quant[0] is read, truncated toward zero, so 3.7f selects entry 3 and -0.5f
            // selects entry 0.
            return this.blw((int)quant[0]);
        }

        internal LookupPaletteMapper(PdfDocument bp, gk m):base(bp, m)
        {
        }

        private Color[] entries;

        private PaletteMapper baseMapper;

        private byte[] lookupTable;
    }
}
