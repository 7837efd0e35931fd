using System.Collections.Generic;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// OCR document.
    /// </summary>
    public class OcrDocument
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrDocument"/> class.
        /// </summary>
        public OcrDocument()
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Pages are stored in the order they were added.
        /// </summary>
        List<OcrPage> pages = new List<OcrPage>();
        /// <summary>
        /// Gets the pages.
        /// </summary>
        /// <value>
        /// The pages.
        /// </value>
        public List<OcrPage> Pages
        {
            // The live list is returned.
            get { return pages; }
        }
        #endregion
    }
}
