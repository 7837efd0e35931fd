using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A file specification dictionary (ISO 32000-1, 7.11.3): a file named by its path, a URL or
    /// its embedded data.
    /// </summary>
    public class PdfFileReferenceSpecification : PdfTreeNodeBase
    {

        #region Constructors

        /// <summary>
        /// Initializes a new file specification of a file name, held by a new indirect object.
        /// </summary>
        public PdfFileReferenceSpecification(PdfDocument document, string filename)
            : base(document, null, "Filespec", new PdfDictionary(document))
        {
            Filename = filename;
        }

        internal PdfFileReferenceSpecification(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the file name: the Unicode name (UF) when present, else the name (F).
        /// </summary>
        public string Filename
        {
            get
            {
                string filename = GetDictionary().GetString("UF");
                return filename ?? GetDictionary().GetString("F");
            }
            set
            {
                GetDictionary().SetString("F", value);
                GetDictionary().SetString("UF", value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the file system that interprets the specification (FS), or null.
        /// </summary>
        public string FileSystem
        {
            get { return GetDictionary().GetName("FS"); }
            set { GetDictionary()["FS"] = value == null ? null : new PdfName(value); }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns whether the specification holds embedded files (EF).
        /// </summary>
        internal bool HasEmbeddedFiles()
        {
            return GetDictionary().Get("EF") is PdfDictionary;
        }

        /// <summary>
        /// Returns the URL of a specification of the URL file system (the F entry).
        /// </summary>
        internal string GetUrl()
        {
            return GetDictionary().GetString("F");
        }

        /// <summary>
        /// Sets the URL of a specification of the URL file system (the F entry).
        /// </summary>
        internal void SetUrl(string url)
        {
            GetDictionary().SetString("F", url);
            GetDictionary().Remove("UF");
        }

        #endregion

    }
}
