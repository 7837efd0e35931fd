using System.Text;
using System.Globalization;
using System.Drawing;

using Vintasoft.Twain;

using Pdf.Document;
using Pdf.Encoding;
using Pdf.Objects;
using EncodedStrings;

namespace PdfDocuments
{
    /// <summary>
	/// Image object of PDF document.
	/// </summary>
	internal class ImageXObject : PdfObject
	{
        #region Fields

        /// <summary>
        /// The image dictionary.
        /// </summary>
        ImageDictionary imageDictionary;

        /// <summary>
        /// The resources of the image object.
        /// </summary>
        ResourceDictionary resources;

        /// <summary>
        /// The bounds of the image object, in points.
        /// </summary>
        RectangleF bounds = RectangleF.Empty;

        #endregion



        #region Constructors

        /// <summary>
        /// Builds a new image object from raw scanned pixels: it writes the image stream, sizes the
        /// bounds in points from the resolution, registers the image as a resource and writes the
        /// drawing content that places it.
        /// </summary>
        internal ImageXObject(
            PdfDocument document,
            int width,
            int height,
            int bitsPerPixel,
            int pixelFormat,
            float resolutionX,
            float resolutionY,
            byte[] palette,
            byte[] imageData,
            TwainImageCompression compression,
            ImageFilter2 filter,
            JpegOptions jpegOptions)
            : base(document, null, PdfConstants.MetadataKey, new PdfDictionary())
        {
            // Resources are created and stored first, because the Resources property used below
            // would otherwise look for them in the dictionary or in the image dictionary, which is
            // null for this constructor.
            SetResources(ResourceDictionary.CreateFor(document, this));
            // With default conformance, LZW is replaced by Zip; the image stream repeats this
            // check for filters it picks itself.
            if (GetDocument().GetConformance() == PdfConformanceSettings.Default() && filter == ImageFilter2.LZW)
                filter = ImageFilter2.ZIP;

            PdfImageStream imageStream = new PdfImageStream(
                document, width, height, bitsPerPixel, pixelFormat, resolutionX, resolutionY,
                palette, imageData, compression, filter, jpegOptions);

            float pointsWidth = width;
            float pointsHeight = height;
            float dpiX = resolutionX;
            float dpiY = resolutionY;
            // A zero resolution on either axis would divide by zero in ToPoints, so both axes fall
            // back to 96 dpi together to keep the aspect ratio.
            if (dpiX == 0f || dpiY == 0f)
                dpiX = dpiY = 96f;
            // For example, 960 pixels at 96 dpi give 960 / 96 * 72 = 720 points; at 300 dpi, 2550
            // pixels give 612 points.
            pointsWidth = ToPoints(pointsWidth, dpiX);
            pointsHeight = ToPoints(pointsHeight, dpiY);
            Bounds = new RectangleF(0f, 0f, pointsWidth, pointsHeight);

            string resourceName = EncodedStringTable.DecodeAt1298Len6();
            // Replaces any existing inner dictionary, so the image is the only resource entry
            // under this name.
            Resources.Dictionary = new PdfDictionary();
            Resources.Dictionary.Add(resourceName, imageStream.GetReference());

            Encoding encoding = Encoding.ASCII;
            CultureInfo culture = CultureInfo.InvariantCulture;
            string format = EncodedStringTable.DecodeAt104Len62();
            // The format string receives width, height and resource name in that order; the
            // invariant culture keeps a dot as decimal separator in the numbers.
            Content = encoding.GetBytes(string.Format(
                culture,
                format,
                PdfReal.FormatFloat(pointsWidth),
                PdfReal.FormatFloat(pointsHeight),
                resourceName));
        }

        /// <summary>
        /// Wraps an existing image object that is already in the document; it builds no stream or
        /// content.
        /// </summary>
        internal ImageXObject(PdfDocument document, PdfReference reference, ImageDictionary imageDictionary)
            : base(document, document.GetRoot(), reference)
        {
            this.imageDictionary = imageDictionary;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of points in one inch.
        /// </summary>
        internal static float PointsPerInch
        {
            get
            {
                return 72f;
            }
        }

        /// <summary>
        /// Gets or sets the image dictionary.
        /// </summary>
        internal ImageDictionary ImageDictionary
        {
            get
            {
                return imageDictionary;
            }
            set
            {
                imageDictionary = value;
                // Besides keeping the field, stores a reference to the dictionary in the object
                // dictionary, so the link is written out with the document.
                GetObjectDictionary().SetItem(PdfConstants.PredictorKey, value.GetReference());
            }
        }

        /// <summary>
        /// Gets the resources of the image object.
        /// </summary>
        internal ResourceDictionary Resources
        {
            get
            {
                // Loaded lazily: resources stored on this object win; otherwise those of the image
                // dictionary are shared, which throws if no image dictionary is set.
                if (resources == null)
                {
                    if (GetObjectDictionary().ContainsKey(PdfConstants.PrevKey))
                        resources = new ResourceDictionary(
                            GetDocument(),
                            (PdfDictionary)GetObjectDictionary().GetResolved(PdfConstants.PrevKey),
                            this);
                    else
                        resources = ImageDictionary.GetResources();
                }
                return resources;
            }
        }

        /// <summary>
        /// Sets the bounds of the image object, in points.
        /// </summary>
        internal RectangleF Bounds
        {
            set
            {
                bounds = value;
                // Writing the bounds also updates the object dictionary at once, so the stored
                // rectangle always matches the field.
                GetObjectDictionary().SetItem(PdfConstants.ToUnicodeKey, PdfText.ToPdfRectangle(bounds));
            }
        }

        /// <summary>
        /// Sets the content of the image object.
        /// </summary>
        internal byte[] Content
        {
            set
            {
                // Each assignment creates a new Zip compressed stream and replaces the reference;
                // earlier content streams are not reused.
                ImageStreamBase contentStream = new ImageStreamBase(GetDocument(), PdfConstants.ContentsKey);
                contentStream.WriteEncoded(value, ImageFilter2.ZIP);
                GetObjectDictionary().SetItem(PdfConstants.ContentsKey, contentStream.GetReference());
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Converts a size in pixels to a size in points.
        /// </summary>
        /// <param name="value">Size in pixels.</param>
        /// <param name="resolution">Resolution, in pixels per inch.</param>
        /// <returns>Size in points.</returns>
        internal static float ToPoints(float value, float resolution)
        {
            // Divides before multiplying; a zero resolution gives infinity, so callers must pass a
            // positive value.
            return value / resolution * PointsPerInch;
        }

        /// <summary>
        /// Sets the resources of the image object.
        /// </summary>
        /// <param name="value">The resources.</param>
        void SetResources(ResourceDictionary value)
        {
            resources = value;
            // Stores the resource node in the object dictionary so that a later lazy load of
            // Resources finds the same resources.
            GetObjectDictionary().SetItem(PdfConstants.PrevKey, value.GetNode());
        }

        #endregion
    }
}
