using System;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    public static partial class PdfDocumentController
    {

        #region Methods

        /// <summary>
        /// Returns the PDF page the specified image was decoded from, if its document is open.
        /// </summary>
        /// <param name="image">An image decoded by <see cref="PdfDecoder"/>.</param>
        /// <returns>The page, or <b>null</b>.</returns>
        public static PdfPage GetPageAssociatedWithImage(VintasoftImage image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            ImageSourceInfo sourceInfo = image.SourceInfo;
            if (sourceInfo == null || sourceInfo.Stream == null || sourceInfo.DecoderName != PdfDecoder.DecoderName)
                return null;
            lock (_documents)
            {
                DocumentEntry entry;
                if (!_documents.TryGetValue(sourceInfo.Stream, out entry))
                    return null;
                if (sourceInfo.PageIndex < 0 || sourceInfo.PageIndex >= entry.Document.Pages.Count)
                    return null;
                return entry.Document.Pages[sourceInfo.PageIndex];
            }
        }

        #endregion

    }
}
