using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// An embedded file stream (ISO 32000-1, 7.11.4).
    /// </summary>
    public class PdfEmbeddedFile : PdfTreeNodeBase
    {

        #region Constructors

        /// <summary>
        /// Initializes a new embedded file of data, compressed, held by a new indirect object.
        /// </summary>
        public PdfEmbeddedFile(PdfDocument document, byte[] data)
            : base(document, null, "EmbeddedFile", new PdfStream(document))
        {
            ((PdfStream)GetObject()).SetData(data, true);
        }

        internal PdfEmbeddedFile(PdfDocument document, PdfIndirectReference reference)
            : base(document, null, reference)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the data of the file (decoded).
        /// </summary>
        public byte[] Data
        {
            get { return GetBytes(); }
        }

        #endregion

    }
}
