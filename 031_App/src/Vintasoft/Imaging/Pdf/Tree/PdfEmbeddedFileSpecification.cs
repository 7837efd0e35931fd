using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A file specification whose file is embedded in the document (EF, ISO 32000-1, 7.11.4).
    /// </summary>
    public class PdfEmbeddedFileSpecification : PdfFileReferenceSpecification
    {

        #region Constructors

        /// <summary>
        /// Initializes a new specification of an embedded file under a file name.
        /// </summary>
        public PdfEmbeddedFileSpecification(string filename, PdfEmbeddedFile embeddedFile)
            : base(embeddedFile.Document, filename)
        {
            EmbeddedFile = embeddedFile;
        }

        internal PdfEmbeddedFileSpecification(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the embedded file (the F entry of EF), or null.
        /// </summary>
        public PdfEmbeddedFile EmbeddedFile
        {
            get
            {
                PdfDictionary files = GetDictionary().GetDictionary("EF");
                if (files == null || !(files["F"] is PdfIndirectReference))
                    return null;
                return (PdfEmbeddedFile)new EmbeddedFileFactory().CreateNode(Document, files["F"], this);
            }
            set
            {
                if (value == null)
                {
                    GetDictionary().Remove("EF");
                    return;
                }
                PdfDictionary files = new PdfDictionary(Document);
                files["F"] = value.MakeIndirect();
                GetDictionary()["EF"] = files;
            }
        }

        #endregion

    }
}
