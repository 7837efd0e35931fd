using Pdf.Document;
using Pdf.Encoding;
using Pdf.Objects;

namespace PdfDocuments
{
    /// <summary>
    /// Kind of a stream object.
    /// </summary>
    internal enum ObjectKind
    {
        None,
        Image
    }

    /// <summary>
    /// Colour space of an image; Indexed is added to the base space.
    /// </summary>
    [System.Flags]
    internal enum ImageColorSpace
    {
        Undefined = 0,
        DeviceGray = 1,
        DeviceRGB = 2,
        DeviceCMYK = 4,
        ICCBased = 8,
        Indexed = 16
    }

    /// <summary>
    /// A stream object of PDF document: a dictionary and encoded data.
    /// </summary>
    internal class ImageStreamBase : PdfObject
    {
        #region Constructors

        internal ImageStreamBase(PdfDocument document, PdfReference reference)
            : base(document, null, reference)
        {
        }

        /// <summary>
        /// Adds a new, empty stream to the document; the type name and the subtype go into its
        /// dictionary.
        /// </summary>
        internal ImageStreamBase(PdfDocument document, string type)
            : base(document, null, null)
        {
            PdfStream stream = new PdfStream(document);
            objectDictionary = stream.Dictionary();
            if (type != null)
                objectDictionary.SetName(PdfConstants.TypeKey, type);
            if (Subtype != null)
                objectDictionary.SetName("Subtype", Subtype);
            objectReference = document.AddObject(stream);
        }

        #endregion



        #region Properties

        internal virtual string Subtype
        {
            get
            {
                return null;
            }
        }

        #endregion



        #region Methods

        internal virtual ImageFilter2 GetFilter()
        {
            return GetStreamObject().GetStream().Filters();
        }

        internal virtual void SetFilter(ImageFilter2 filter)
        {
            GetStreamObject().GetStream().SetFilters(filter);
        }

        internal virtual ObjectKind GetObjectKind()
        {
            return ObjectKind.None;
        }

        /// <summary>
        /// Encodes the data with the filter and stores it in the stream.
        /// </summary>
        internal virtual void WriteEncoded(byte[] data, ImageFilter2 filter, JpegOptions jpegOptions)
        {
            GetStreamObject().GetStream().SetFilteredData(data, filter, jpegOptions);
        }

        internal void WriteEncoded(byte[] data, ImageFilter2 filter)
        {
            WriteEncoded(data, filter, JpegOptions.Default());
        }

        internal virtual string[] GetResourceNames()
        {
            return new string[0];
        }

        #endregion
    }
}
