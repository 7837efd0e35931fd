using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represents a view-model for <see cref="TextAnnotationData"/>: a rectangle with a text in it.
    /// </summary>
    public class TextAnnotationView : RectangleAnnotationView, IRectangularTextAnnotation
    {

        #region Fields

        /// <summary>
        /// This is the same object as Transformer, kept with its own type so TextTransformer needs
        /// no cast.
        /// </summary>
        RectangularTextAnnotationTransformer _textTransformer;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextAnnotationView"/> class.
        /// </summary>
        /// <param name="annotationData">The annotation data.</param>
        public TextAnnotationView(TextAnnotationData annotationData)
            : base(annotationData)
        {
            // The transformer is made only after the base constructor, because it takes this view.
            _textTransformer = new RectangularTextAnnotationTransformer(this);
            Transformer = _textTransformer;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the text of the annotation.
        /// </summary>
        [Description("Text of annotation.")]
        public string Text
        {
            get { return GetTextData().Text; }
            set { GetTextData().Text = value; }
        }

        /// <summary>
        /// Gets the transformer of the text annotation.
        /// </summary>
        [Browsable(false)]
        public RectangularTextAnnotationTransformer TextTransformer
        {
            get { return _textTransformer; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a clone of this instance of the annotation view.
        /// </summary>
        public override object Clone()
        {
            // The new view wraps a clone of the data, so editing the clone leaves this annotation
            // unchanged.
            return new TextAnnotationView((TextAnnotationData)Data.Clone());
        }

        /// <summary>
        /// Draws the rectangle of the annotation and its text, within the text padding.
        /// </summary>
        protected override void DrawInContentSpace(Graphics g, DrawingSurface drawingSurface)
        {
            // The base rectangle is drawn first so the text lies on top of it.
            base.DrawInContentSpace(g, drawingSurface);

            TextAnnotationData data = GetTextData();
            // With empty text or no font or brush, only the rectangle is drawn.
            if (string.IsNullOrEmpty(data.Text) || data.Font == null || data.FontBrush == null)
                return;
            SizeF size = Size;
            PaddingF padding = data.TextPadding;
            // Content space is centred on the origin; a 100 by 40 size with padding 5 on each side
            // gives (-45, -15, 90, 30).
            RectangleF layoutRectangle = new RectangleF(
                -size.Width / 2 + padding.Left, -size.Height / 2 + padding.Top,
                size.Width - padding.Left - padding.Right, size.Height - padding.Top - padding.Bottom);
            using (Brush brush = ObjectConverter.CreateDrawingBrush(data.FontBrush))
            using (StringFormat format = CreateStringFormat(data.TextAlign))
            {
                // A null brush from the converter skips the text; using accepts a null resource.
                if (brush != null)
                    Tools.DrawString(g, data.Text, data.Font, brush, layoutRectangle, format, false);
            }
        }

        TextAnnotationData GetTextData()
        {
            return (TextAnnotationData)Data;
        }

        /// <summary>
        /// The column of align sets Alignment and its row sets LineAlignment; the default branches
        /// take the right column and bottom row, and any value outside the enumeration.
        /// </summary>
        static StringFormat CreateStringFormat(ContentAlignment align)
        {
            StringFormat format = new StringFormat();
            switch (align)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    format.Alignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    format.Alignment = StringAlignment.Center;
                    break;
                default:
                    format.Alignment = StringAlignment.Far;
                    break;
            }
            switch (align)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    format.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    format.LineAlignment = StringAlignment.Center;
                    break;
                default:
                    format.LineAlignment = StringAlignment.Far;
                    break;
            }
            return format;
        }

        #endregion



        #region IRectangularTextAnnotation Members

        string Vintasoft.Imaging.UI.VisualTools.UserInteraction.ITextInteractiveObject.GetText()
        {
            return Text;
        }

        /// <summary>
        /// The whole text is replaced; the change range and the selection are not used, and the
        /// selection references are left unchanged.
        /// </summary>
        void Vintasoft.Imaging.UI.VisualTools.UserInteraction.ITextInteractiveObject.SetText(ref string text, int changeStart, int changeLength, ref int selectionStart, ref int selectionLength)
        {
            Text = text;
        }

        #endregion

    }
}
