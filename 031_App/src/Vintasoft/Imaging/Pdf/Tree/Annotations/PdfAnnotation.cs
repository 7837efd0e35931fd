using System;
using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// An annotation of a PDF page (PDF 32000-1, 12.5).
    /// </summary>
    public partial class PdfAnnotation : PdfTreeNodeBase
    {

        #region Fields

        /// <summary>
        /// The page of the annotation.
        /// </summary>
        PdfPage _page;

        /// <summary>
        /// The border style of the annotation.
        /// </summary>
        PdfBorderStyle _borderStyle;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotation"/> class.
        /// </summary>
        /// <param name="document">Parent PDF document.</param>
        /// <param name="basicObject">The annotation dictionary.</param>
        public PdfAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new annotation of the specified subtype on a page.
        /// </summary>
        /// <param name="page">The page of the annotation.</param>
        /// <param name="subtype">The subtype name of the annotation.</param>
        internal PdfAnnotation(PdfPage page, string subtype)
            : base(page.Document, null, "Annot", new PdfDictionary(page.Document))
        {
            _page = page;
            PdfDictionary dictionary = GetDictionary();
            dictionary["Subtype"] = new PdfName(subtype);
            dictionary["P"] = page.MakeIndirect();
            dictionary["Rect"] = PdfArray.Create(RectangleF.Empty);
            // new annotations are printed
            dictionary.SetInteger("F", (int)PdfAnnotationFlags.Print);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the annotation dictionary.
        /// </summary>
        internal PdfDictionary PdfObject
        {
            get { return GetDictionary(); }
        }

        /// <summary>
        /// Gets the page of the annotation (the P entry when the annotation was read).
        /// </summary>
        public PdfPage Page
        {
            get
            {
                if (_page == null)
                {
                    PdfIndirectReference reference = GetDictionary()["P"] as PdfIndirectReference;
                    if (reference != null)
                    {
                        foreach (PdfPage page in Document.Pages)
                        {
                            PdfIndirectReference pageReference = page.IndirectReference;
                            if (pageReference != null && pageReference.ObjectNumber == reference.ObjectNumber)
                            {
                                _page = page;
                                break;
                            }
                        }
                    }
                }
                return _page;
            }
        }

        /// <summary>
        /// Gets or sets the rectangle of the annotation on the page (default user space units).
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                PdfArray rect = GetDictionary().GetArray("Rect");
                return rect == null ? RectangleF.Empty : rect.ToRectangle();
            }
            set
            {
                GetDictionary()["Rect"] = PdfArray.Create(value);
            }
        }

        /// <summary>
        /// Gets or sets the text of the annotation (the Contents entry).
        /// </summary>
        public string Contents
        {
            get { return GetDictionary().GetUnicodeString("Contents"); }
            set { GetDictionary().SetUnicodeString("Contents", value); }
        }

        /// <summary>
        /// Gets or sets the color of the annotation (the C entry; empty when none).
        /// </summary>
        public Color Color
        {
            get { return App.Text.ColorConverter.ConvertFromPdfObjectToColor(GetDictionary().GetArray("C")); }
            set { GetDictionary()["C"] = App.Text.ColorConverter.ConvertFromColorToPdfObject(value); }
        }

        /// <summary>
        /// Gets or sets the border style (the BS entry; null when none).
        /// </summary>
        public PdfBorderStyle BorderStyle
        {
            get
            {
                // the object is kept, so that values that the BS dictionary has no entry for stay
                PdfBasicObject borderStyle = GetDictionary().Get("BS");
                if (_borderStyle == null || _borderStyle.BasicObject != borderStyle)
                    _borderStyle = PdfBasicObject.Extract(borderStyle) is PdfDictionary ? new PdfBorderStyle(Document, borderStyle) : null;
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
                GetDictionary()["BS"] = value == null ? null : value.BasicObject;
            }
        }

        /// <summary>
        /// Gets or sets the width of the border: the width of the border style, else the third
        /// number of the Border array, else 1 (PDF 32000-1, 12.5.2 and 12.5.4).
        /// </summary>
        public float BorderWidth
        {
            get
            {
                PdfBorderStyle borderStyle = BorderStyle;
                if (borderStyle != null)
                    return borderStyle.Width;
                PdfArray border = GetDictionary().GetArray("Border");
                if (border != null && border.Count >= 3)
                    return border.GetFloat(2);
                return 1;
            }
            set
            {
                PdfBorderStyle borderStyle = BorderStyle;
                if (borderStyle == null)
                {
                    borderStyle = new PdfBorderStyle(Document);
                    BorderStyle = borderStyle;
                }
                borderStyle.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the appearances of the annotation (the AP entry; null when none).
        /// </summary>
        public PdfAnnotationAppearances Appearances
        {
            get
            {
                PdfBasicObject appearances = GetDictionary().Get("AP");
                return PdfBasicObject.Extract(appearances) is PdfDictionary ? new PdfAnnotationAppearances(Document, appearances) : null;
            }
            set
            {
                GetDictionary()["AP"] = value == null ? null : value.BasicObject;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the border effect of the annotation (the BE entry; null when none).
        /// </summary>
        internal PdfAnnotationBorderEffect GetBorderEffect()
        {
            PdfBasicObject borderEffect = GetDictionary().Get("BE");
            return PdfBasicObject.Extract(borderEffect) is PdfDictionary ? new PdfAnnotationBorderEffect(Document, borderEffect) : null;
        }

        /// <summary>
        /// Sets the border effect of the annotation (null removes it).
        /// </summary>
        internal void SetBorderEffect(PdfAnnotationBorderEffect value)
        {
            GetDictionary()["BE"] = value == null ? null : value.BasicObject;
        }

        /// <summary>
        /// Creates an annotation of the type of this annotation for a dictionary (the subtypes
        /// that one class holds several of keep their own).
        /// </summary>
        internal virtual PdfTreeNodeBase CreateTreeNode2(PdfDocument document, PdfBasicObject basicObject)
        {
            return CreateTreeNode(document, basicObject);
        }

        /// <summary>
        /// Creates an annotation of the type of this annotation for a dictionary.
        /// </summary>
        internal virtual PdfTreeNodeBase CreateTreeNode(PdfDocument document, PdfBasicObject basicObject)
        {
            return new PdfAnnotation(document, basicObject);
        }

        #endregion

    }
}
