using System;

using Vintasoft.Imaging.Pdf.Content.TextExtraction;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Text;

namespace Vintasoft.Imaging.Pdf.UI
{
    /// <summary>
    /// Class which contains information about PDF text search operation
    /// which is found out a text region.
    /// </summary>
    public sealed class PdfTextSearchedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// All five fields are set once in the constructor and never reassigned, so a listener sees
        /// a fixed snapshot of the match.
        /// </summary>
        TextSearchEngine searchEngine;
        int pageIndex;
        PdfPage page;
        TextRegion foundRegion;
        /// <summary>
        /// Only records the cancel state passed in; this class offers no setter, so a listener
        /// cannot change it through these args.
        /// </summary>
        bool canceled;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfTextSearchedEventArgs"/> class.
        /// </summary>
        /// <param name="searchEngine">Search engine, which is found out a text region.</param>
        /// <param name="pageIndex">The index of page where text region is found out.</param>
        /// <param name="page">Page, which is found out a text region.</param>
        /// <param name="foundRegion">Text region which is found out.</param>
        /// <param name="canceled">
        /// A value indicating whether searching is canceled.
        /// </param>
        public PdfTextSearchedEventArgs(TextSearchEngine searchEngine, int pageIndex, PdfPage page, TextRegion foundRegion, bool canceled)
        {
            // Arguments are stored as given with no null or range checks, so a null page, engine
            // or region reaches listeners unchanged.
            this.searchEngine = searchEngine;
            this.canceled = canceled;
            this.foundRegion = foundRegion;
            // The index is not checked against the page, so the two can disagree if the caller
            // passes mismatched values.
            this.pageIndex = pageIndex;
            this.page = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the text search engine, which is found out a text region.
        /// </summary>
        /// <value>Text search engine, which is found out a text region.</value>
        public TextSearchEngine SearchEngine
        {
            get
            {
                return searchEngine;
            }
        }

        /// <summary>
        /// Gets the index of page where text region is found out.
        /// </summary>
        /// <value>The index of page where text region is found out.</value>
        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
        }

        /// <summary>
        /// Gets the page that contain text region, which is found out.
        /// </summary>
        /// <value>Page that contain text region, which is found out.</value>
        public PdfPage Page
        {
            get
            {
                return page;
            }
        }

        /// <summary>
        /// Gets the text region, which is found out.
        /// </summary>
        /// <value>Text region, which is found out.</value>
        public TextRegion FoundTextRegion
        {
            get
            {
                return foundRegion;
            }
        }

        /// <summary>
        /// Gets a value indicating whether searching is canceled.
        /// </summary>
        /// <value>
        /// <b>True</b> - searching is canceled; <b>False</b> - searching is not canceled.
        /// </value>
        public bool Canceled
        {
            // Read-only; the value reflects the state at the time these args were created and does
            // not track later cancellation.
            get
            {
                return canceled;
            }
        }

        #endregion
    }
}
