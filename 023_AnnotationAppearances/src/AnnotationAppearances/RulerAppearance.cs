using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the measuring ruler annotation to the PDF page.
	/// </summary>
    internal class RulerAppearance : LineAppearance
    {

        #region Fields

        string _distanceText;
        Font _distanceFont;
        Color _distanceColor = Color.Empty;

        #endregion

        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="RulerAppearance"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="RulerAppearance"/> class.
        ///</summary>
        ///<param name="annotationData">Source annotation data.</param>
        ///<param name="page">The PDF page to which annotation belongs to.</param>
        internal RulerAppearance(RulerAnnotationData annotationData, PdfPage page)
            : base(annotationData, page)
        {
        }
        #endregion

        #region Properties
        internal string Text
        {
            // get the value of the Text property
            get
            {
                return _distanceText;
            }
            // set the value of the Text property
            set
            {
                _distanceText = value;
            }
        }
        internal Font TextFont
        {
            // get the value of the TextFont property
            get
            {
                return _distanceFont;
            }
            // set the value of the TextFont property
            set
            {
                _distanceFont = value;
            }
        }
        internal Color TextColor
        {
            // get the value of the TextColor property
            get
            {
                return _distanceColor;
            }
            // set the value of the TextColor property
            set
            {
                _distanceColor = value;
            }
        }
        #endregion

        #region Methods

        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {

            // The line and its caps are drawn first, then the distance label is placed over them.
            base.RenderPdfAppearance(graphics);

            SizeF trueTextSize = DrawingHelper.GetTextSizeWithoutSpaces(TextFont, Text);
            PointF startPoint = base.StartPoint;
            PointF endPoint = base.EndPoint;
            // calculate new point for drawing the text.
            float textX;
            // When the line slopes down-left or up-right, the label starts at the end point;
            // otherwise it ends there, so the text extends away from the line.
            if (startPoint.X > endPoint.X && startPoint.Y < endPoint.Y ||
                 startPoint.X < endPoint.X && startPoint.Y > endPoint.Y)

                textX = endPoint.X;
            else
                textX = endPoint.X - trueTextSize.Width;

            // The label point is moved into appearance-local coordinates, like the line itself.
            graphics.DrawString(Text, TextFont, new PdfBrush(TextColor), new PointF(textX - this.AppearanceObject.X, endPoint.Y - this.AppearanceObject.Y));


        }

        #endregion
    }
}
