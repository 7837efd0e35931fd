/*
 * Represents one node of a page tree. Media box, crop box and rotation come from the node's own
 * dictionary or, when the entry is absent, from the object qvk() returns. Each of these three is
 * cached in a field on first read. The internal constructor wraps an existing object with the
 * document catalog as base parent. The private constructor builds a new dictionary holding an
 * empty kids array, wraps that array in a PdfTreeNodeList using PageTreeNodeFactory, then calls
 * qvo(0).
 */
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Utils;

namespace App.Text
{
    /// <summary>
    /// Contains and manages pages.
    /// </summary>
    partial class PdfPageTreeNode : PdfTreeNodeBase
    {
        #region Fields
        
        PdfPageTreeNode parentNode;
        
        PdfResources resources;
        
        /// <summary>
        /// Empty rectangles mean "not read yet", so a box that really is empty is looked up again
        /// on every call.
        /// </summary>
        RectangleF mediaBox = RectangleF.Empty;
        
        RectangleF cropBox = RectangleF.Empty;
        
        PdfTreeNodeList<PdfTreeNodeBase> kids;
        
        /// <summary>
        /// -1 means the rotation has not been read yet; once any other value is stored, including
        /// 0, the lookup is skipped.
        /// </summary>
        int rotation = -1;
        #endregion
        
        #region Constructors
        
        internal PdfPageTreeNode(PdfDocument document, PdfBasicObject basicObject, PdfPageTreeNode parent)
            : base(document, document.Catalog, basicObject)
        {
            // The base parent here is the catalog, while this field separately keeps the page tree
            // parent.
            this.parentNode = parent;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageTreeNode" /> class.
        /// </summary>
        /// <param name="document">Parent document.</param>
        /// <param name="parent">Parent page tree node.</param>
        private PdfPageTreeNode(PdfDocument document, PdfPageTreeNode parent)
            : base(document, parent, StringTable.qwt(), new PdfDictionary(document))
        {
            // The array must be stored in the dictionary before the list is built, because the
            // list is created over the dictionary's entry rather than over a detached array.
            GetDictionary()[PdfNameConstants.CachedPdfString339] = new PdfArray();
            this.kids = new PdfTreeNodeList<PdfTreeNodeBase>(document, this.GetDictionary()[PdfNameConstants.CachedPdfString339], this, new PageTreeNodeFactory());
            this.qvo(0);
        }
        
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Gets the rectangle that defines the boundaries of the physical medium.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal RectangleF GetMediaBox()
        {
            // Lookup order is this node's entry, then qvk()'s media box, then an A4 default;
            // whichever result is found is cached.
            if (mediaBox == Rectangle.Empty)
            {
                if (GetDictionary().ContainsKey(PdfNameConstants.CachedPdfString273))
                    mediaBox = ColorConverter.lpq((PdfArray)GetDictionary().Get(PdfNameConstants.CachedPdfString273));
                else if (this.qvk() != null)
                    mediaBox = this.qvk().GetMediaBox();
                else
                {
                    // The missing box is recorded as a processing error rather than thrown, so
                    // loading continues with a default page size.
                    Document.AddProcessingError(StringTable.qws(), new PdfException(PdfExceptionCode.MediaBoxMissing));
                    // A4 is measured in inches and converted to user units; at the standard 72
                    // units per inch, 8.27 x 11.69 inches gives about 595 x 842.
                    ImageSize a4Size = ImageSize.FromPaperKind(PaperSizeKind.A4);
                    mediaBox = new RectangleF(
                            0,
                            0,
                            (float)UnitOfMeasureConverter.ConvertToPdfUserUnits(a4Size.WidthInInch, UnitOfMeasure.Inches),
                            (float)UnitOfMeasureConverter.ConvertToPdfUserUnits(a4Size.HeightInInch, UnitOfMeasure.Inches));
                }
            }
            return mediaBox;
        }

        /// <summary>
        /// Gets the rectangle that defines the cropping boundaries.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal RectangleF GetCropBox()
        {
            // The lookup is the same as for the media box but has no default: with no entry and
            // qvk() null, cropBox stays empty and is looked up again on the next call.
            if (cropBox == Rectangle.Empty)
            {
                if (GetDictionary().ContainsKey(PdfNameConstants.CachedPdfString274))
                    cropBox = ColorConverter.lpq((PdfArray)GetDictionary().Get(PdfNameConstants.CachedPdfString274));
                else if (this.qvk() != null)
                    cropBox = this.qvk().GetCropBox();
            }
            return cropBox;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetKidCount()
        {
            // The value is read straight from the dictionary on each call, with no caching.
            return GetDictionary().GetInt(PdfNameConstants.CachedPdfString338);
        }

        /// <summary>
        /// Gets the page rotation angle in degrees.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetRotation()
        {
            // The order is this node's entry, then qvk()'s rotation, else 0; a stored value is
            // returned as is, without normalising it to a multiple of 90.
            if (rotation == -1)
            {
                if (GetDictionary().ContainsKey(PdfNameConstants.CachedPdfString279))
                    rotation = GetDictionary().GetInt(PdfNameConstants.CachedPdfString279);
                else
                {
                    if (this.qvk() != null)
                        rotation = this.qvk().GetRotation();
                    else
                        rotation = 0;
                }
            }
            return rotation;
        }
        #endregion

        #region Methods
        
        private void InitializeKids()
        { 
            // A new list over the dictionary's current entry replaces any earlier kids list.
            this.kids = new PdfTreeNodeList<PdfTreeNodeBase>(this.Document, this.GetDictionary()[PdfNameConstants.CachedPdfString339], this, new PageTreeNodeFactory());
        }
        #endregion
    }
}
