using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The border style of an annotation (the BS dictionary, PDF 32000-1, 12.5.4).
    /// </summary>
    public class PdfBorderStyle : PdfTreeNodeBase
    {

        #region Fields

        /// <summary>
        /// The dash phase; the BS dictionary has no entry for it.
        /// </summary>
        float _dashOffset;

        /// <summary>
        /// The line join; the BS dictionary has no entry for it.
        /// </summary>
        GraphicsStateLineJoinStyle _lineJoinStyle = GraphicsStateLineJoinStyle.Undefined;

        /// <summary>
        /// The miter limit; the BS dictionary has no entry for it.
        /// </summary>
        float _miterLimit;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new border style (solid, 1 point wide).
        /// </summary>
        /// <param name="document">Parent PDF document.</param>
        public PdfBorderStyle(PdfDocument document)
            : base(document, new PdfDictionary(document))
        {
            GetDictionary()["Type"] = new PdfName("Border");
        }

        internal PdfBorderStyle(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the border width in points (0: no border; default 1).
        /// </summary>
        public float Width
        {
            get { return GetDictionary().GetFloat("W", 1); }
            set { GetDictionary().SetFloat("W", value); }
        }

        /// <summary>
        /// Gets the border style (the S entry; default solid).
        /// </summary>
        public PdfAnnotationBorderStyleType Style
        {
            get
            {
                switch (GetDictionary().GetName("S"))
                {
                    case null: return PdfAnnotationBorderStyleType.Default;
                    case "D": return PdfAnnotationBorderStyleType.Dashed;
                    case "B": return PdfAnnotationBorderStyleType.Beveled;
                    case "I": return PdfAnnotationBorderStyleType.Inset;
                    case "U": return PdfAnnotationBorderStyleType.Underline;
                    default: return PdfAnnotationBorderStyleType.Solid;
                }
            }
        }

        /// <summary>
        /// Gets or sets the dash array of a dashed border (the D entry; default 3 on, 3 off).
        /// Setting a pattern makes the border dashed; null makes it solid.
        /// </summary>
        public float[] DashPattern
        {
            get
            {
                PdfArray dash = GetDictionary().GetArray("D");
                return dash == null ? new float[] { 3 } : dash.GetFloats();
            }
            set
            {
                GetDictionary()["D"] = value == null ? null : PdfArray.GetPdfArray(value);
                GetDictionary()["S"] = new PdfName(value == null ? "S" : "D");
            }
        }

        /// <summary>
        /// Gets or sets the dash phase of the border (kept with this object, not in the file).
        /// </summary>
        public float DashOffset
        {
            get { return _dashOffset; }
            set { _dashOffset = value; }
        }

        /// <summary>
        /// Gets or sets the line join of the border (kept with this object, not in the file).
        /// </summary>
        public GraphicsStateLineJoinStyle LineJoinStyle
        {
            get { return _lineJoinStyle; }
            set { _lineJoinStyle = value; }
        }

        /// <summary>
        /// Gets or sets the miter limit of the border (kept with this object, not in the file).
        /// </summary>
        public float MiterLimit
        {
            get { return _miterLimit; }
            set { _miterLimit = value; }
        }

        #endregion

    }
}
