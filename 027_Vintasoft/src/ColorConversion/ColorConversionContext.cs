/*
 * Bundles the settings of one color conversion run into a single object filled by the constructor:
 * a pixel manipulator, color space types, quantization tables, a restart-marker reset flag, a
 * gray-to-RGB palette, a flag and a progress handler. Of these, only the pixel manipulator and the
 * JPEG color space have getters. ProgressChanged is a field callers can read or replace directly.
 */
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class ColorConversionContext
    {
        PixelManipulator _pixelManipulator;
        ColorSpaceType _colorSpaceType;
        JpegColorSpace _jpegColorSpace;
        QuantizationTableSet _quantizationTables;
        bool _resetRstMarkers;
        private Color[] _grayToRgbPalette;
        bool _flag;
        private DecodeOptions _options;
        internal System.EventHandler<ProgressEventArgs> ProgressChanged;

        internal ColorConversionContext(PixelManipulator pixel_manipulator, ColorSpaceType color_space_type, JpegColorSpace jpeg_color_space,
               QuantizationTableSet quantization_tables, bool reset_rst_markers, Color[] gray_to_rgb_palette, bool flag, System.EventHandler<ProgressEventArgs> progress_changed)
        {
            _pixelManipulator = pixel_manipulator;
            _colorSpaceType = color_space_type;
            _jpegColorSpace = jpeg_color_space;
            _quantizationTables = quantization_tables;
            _resetRstMarkers = reset_rst_markers;
            _grayToRgbPalette = gray_to_rgb_palette;
            _flag = flag;
            ProgressChanged = progress_changed;
        }

        internal PixelManipulator GetPixelManipulator() { return _pixelManipulator; }

        internal JpegColorSpace GetJpegColorSpace() { return _jpegColorSpace; }
    }
}
