using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Images of a page and drawing on a page.
    /// </summary>
    public partial class PdfPage
    {

        #region Fields

        /// <summary>
        /// Annotations of the page image in the binary format of the imaging library.
        /// </summary>
        byte[] _vintasoftBinaryAnnotations;

        /// <summary>
        /// Annotations of the page image in the XMP format of the imaging library.
        /// </summary>
        byte[] _vintasoftXmpAnnotations;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new page that shows an image over the whole page; the page has the
        /// physical size of the image (pixels and resolution).
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="image">The image.</param>
        /// <param name="compression">The compression of the image.</param>
        /// <param name="compressionSettings">The compression settings.</param>
        /// <param name="progressController">The progress controller, or null.</param>
        public PdfPage(PdfDocument document, VintasoftImage image, PdfCompression compression,
            PdfCompressionSettings compressionSettings, SimpleProgressController progressController)
            : this(document, ImageSize.FromPixels(image.Width, image.Height, image.Resolution))
        {
            PdfImageResource imageResource = new PdfImageResource(document, image, compression, compressionSettings, progressController);
            using (PdfGraphics graphics = GetGraphics())
            {
                graphics.ScaleTransform(Size.Width, Size.Height);
                graphics.DrawImage(imageResource);
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the size, in bytes, of the (encoded) data of the images of the page.
        /// </summary>
        public long ImagesSize
        {
            get
            {
                long size = 0;
                foreach (PdfImageResource image in GetImages())
                    size += image.StreamObject.EncodedData.Length;
                return size;
            }
        }

        /// <summary>
        /// Gets or sets the image annotations of the page in the binary format of the imaging
        /// library (kept with the page object; the code names no file entry for them).
        /// </summary>
        public byte[] VintasoftBinaryAnnotations
        {
            get { return _vintasoftBinaryAnnotations; }
            set { _vintasoftBinaryAnnotations = value; }
        }

        /// <summary>
        /// Gets or sets the image annotations of the page in the XMP format of the imaging
        /// library (kept with the page object; the code names no file entry for them).
        /// </summary>
        public byte[] VintasoftXMPAnnotations
        {
            get { return _vintasoftXmpAnnotations; }
            set { _vintasoftXmpAnnotations = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a graphics that draws on the page; the drawing is added to the page content
        /// when the graphics is disposed.
        /// </summary>
        public PdfGraphics GetGraphics()
        {
            return new PdfGraphics(this);
        }

        /// <summary>
        /// Returns the image XObjects of the page resources.
        /// </summary>
        public PdfImageResource[] GetImages()
        {
            List<PdfImageResource> images = new List<PdfImageResource>();
            PdfResources resources = GetResources();
            PdfDictionary xObjects = resources == null ? null : resources.GetCategory("XObject", false);
            if (xObjects != null)
            {
                foreach (string name in xObjects.Keys)
                {
                    PdfStream stream = xObjects.Get(name) as PdfStream;
                    if (stream != null && stream.GetName("Subtype") == "Image")
                        images.Add(new PdfImageResource(Document, xObjects[name]));
                }
            }
            return images.ToArray();
        }

        /// <summary>
        /// Adds an XObject to the resources of the page and returns its name.
        /// </summary>
        internal string AddXObjectResource(PdfResource resource)
        {
            return Resources.AddResource("XObject", resource, resource is PdfImageResource ? "Im" : "Fm");
        }

        #endregion

    }
}
