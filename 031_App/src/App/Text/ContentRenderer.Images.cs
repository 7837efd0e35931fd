using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    /// <summary>
    /// Image XObjects and inline images of the content renderer (PDF 32000-1, 8.9), decoded by
    /// <see cref="PdfImageResource"/>.
    /// </summary>
    internal sealed partial class ContentRenderer
    {
        #region Fields

        /// <summary>The document whose content is drawn.</summary>
        PdfDocument _document;

        #endregion


        #region Properties

        internal PdfDocument Document
        {
            get { return _document; }
            set { _document = value; }
        }

        #endregion


        #region Methods

        partial void DrawImageXObject(PdfStream stream)
        {
            // When no document is set, the stream's own document decodes the image.
            DrawImage(new PdfImageResource(_document ?? stream.Document, stream), stream);
        }

        partial void DrawInlineImage(ContentInlineImage image)
        {
            PdfDictionary dictionary = new PdfDictionary(_document);
            foreach (KeyValuePair<string, object> entry in image.Parameters)
            {
                // Keys are expanded first, so the Filter test sees the full key. Only Filter names
                // are expanded here; ColorSpace names are handled below.
                string key = ExpandInlineKey(entry.Key);
                PdfBasicObject value = ToBasicObject(entry.Value, key == "Filter");
                // a colour space named in the resources is taken from them
                if (key == "ColorSpace" && value is PdfName)
                {
                    // The name is expanded before the resource lookup. When no resource has that
                    // name, the name itself stays.
                    string name = ExpandInlineName(((PdfName)value).Value);
                    PdfBasicObject resource = GetResource("ColorSpace", name);
                    value = resource ?? new PdfName(name);
                }
                dictionary[key] = value;
            }
            // Subtype Image makes the built stream read as an image XObject.
            dictionary["Subtype"] = new PdfName("Image");
            PdfStream stream = new PdfStream(_document, dictionary, image.Data);
            DrawImage(new PdfImageResource(_document, stream), stream);
        }

        void DrawImage(PdfImageResource resource, PdfStream stream)
        {
            // Only PdfException and InvalidDataException are caught; all other exceptions
            // propagate. Without a document, a caught error is not reported.
            try
            {
                DrawImageCore(resource, stream);
            }
            catch (PdfException exception)
            {
                // an image that cannot be decoded is left out and reported
                if (_document != null)
                    _document.AddProcessingError(exception.Message, exception);
            }
            catch (System.IO.InvalidDataException exception)
            {
                if (_document != null)
                    _document.AddProcessingError(exception.Message, exception);
            }
        }

        void DrawImageCore(PdfImageResource resource, PdfStream stream)
        {
            PdfBoolean interpolateEntry = stream.Get("Interpolate") as PdfBoolean;
            // An absent or non-boolean Interpolate entry means no interpolation.
            bool interpolate = interpolateEntry != null && interpolateEntry.Value;
            using (VintasoftImage image = resource.GetImage())
            using (Bitmap bitmap = image.GetAsBitmap())
            {
                PdfBoolean imageMask = stream.Get("ImageMask") as PdfBoolean;
                // An image mask is drawn through a stencil made from its samples instead of as the
                // decoded picture.
                if (imageMask != null && imageMask.Value)
                {
                    using (Bitmap stencil = CreateStencil(bitmap, false))
                        DrawImageInUnitSquare(stencil, interpolate);
                }
                else
                    DrawImageInUnitSquare(bitmap, interpolate);
            }
        }

        /// <summary>
        /// The full key of an abbreviated inline image key (8.9.7, Table 93).
        /// </summary>
        static string ExpandInlineKey(string key)
        {
            switch (key)
            {
                case "BPC": return "BitsPerComponent";
                case "CS": return "ColorSpace";
                case "D": return "Decode";
                case "DP": return "DecodeParms";
                case "F": return "Filter";
                case "H": return "Height";
                case "IM": return "ImageMask";
                case "I": return "Interpolate";
                case "W": return "Width";
            }
            return key;
        }

        /// <summary>
        /// The full name of an abbreviated colour space or filter name (8.9.7, Table 94).
        /// </summary>
        static string ExpandInlineName(string name)
        {
            switch (name)
            {
                case "G": return "DeviceGray";
                case "RGB": return "DeviceRGB";
                case "CMYK": return "DeviceCMYK";
                case "I": return "Indexed";
                case "AHx": return "ASCIIHexDecode";
                case "A85": return "ASCII85Decode";
                case "LZW": return "LZWDecode";
                case "Fl": return "FlateDecode";
                case "RL": return "RunLengthDecode";
                case "CCF": return "CCITTFaxDecode";
                case "DCT": return "DCTDecode";
            }
            return name;
        }

        /// <summary>
        /// Converts an operand of the tokenizer to a PDF object.
        /// </summary>
        PdfBasicObject ToBasicObject(object value, bool expandNames)
        {
            if (value is double)
            {
                double number = (double)value;
                // Whole numbers within the int range become integers, so W 16 stays an integer
                // while 16.5 stays real.
                if (number == System.Math.Floor(number) && System.Math.Abs(number) < int.MaxValue)
                    return new PdfIntegerNumber((long)number);
                return new PdfRealNumber(number);
            }
            if (value is bool)
                return new PdfBoolean((bool)value);
            if (value is ContentName)
            {
                string name = ((ContentName)value).Value;
                return new PdfName(expandNames ? ExpandInlineName(name) : name);
            }
            if (value is byte[])
                return new PdfString((byte[])value);
            if (value is List<object>)
            {
                PdfArray array = new PdfArray(_document);
                foreach (object item in (List<object>)value)
                {
                    if (item is ContentName && ((ContentName)item).Value == "I" && array.Count == 0)
                        array.Add(new PdfName("Indexed"));
                    else
                        array.Add(ToBasicObject(item, true));
                }
                return array;
            }
            if (value is Dictionary<string, object>)
            {
                PdfDictionary dictionary = new PdfDictionary(_document);
                foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)value)
                    dictionary[entry.Key] = ToBasicObject(entry.Value, false);
                return dictionary;
            }
            // Any other operand becomes a PDF null.
            return PdfNull.Null;
        }

        #endregion
    }
}
