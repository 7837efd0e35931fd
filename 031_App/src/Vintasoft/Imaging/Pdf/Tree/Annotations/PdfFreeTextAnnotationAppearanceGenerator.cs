using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;

using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Generates appearance of free text annotation
    /// (<see cref="PdfFreeTextAnnotation">PDF free text annotation</see>).
    /// </summary>
    public class PdfFreeTextAnnotationAppearanceGenerator : PdfAnnotationAppearanceGenerator
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFreeTextAnnotationAppearanceGenerator" /> class.
        /// </summary>
        public PdfFreeTextAnnotationAppearanceGenerator()
        {
        }

        #endregion



        #region Methods

        #region PROTECTED

        /// <summary>
        /// Calculates a rectangle of the specified annotation.
        /// </summary>
        /// <param name="annotation">Annotation, which rectangle must be calculated.</param>
        /// <param name="annotationReferencePoints">Annotation reference points,
        /// which will be used to calculate the rectangle of an annotation.</param>
        /// <returns>
        /// Rectangle of the specified annotation (in default user space units).
        /// </returns>
        protected override System.Drawing.RectangleF CalculateAnnotationRectangle(
            Tree.Annotations.PdfAnnotation annotation,
            System.Drawing.PointF[] annotationReferencePoints)
        {
            // A callout exists only when callout points are present; otherwise OpenArrow is used
            // when sizing the rectangle.
            PdfFreeTextAnnotation ftAnnotation =
                (PdfFreeTextAnnotation)annotation;
            bool isCalloutExists = ftAnnotation.CalloutLinePoints != null;
            System.Drawing.RectangleF result = CalculateRectangleBasedOnLineEndingStyle(
                annotation.BorderWidth,
                PdfAnnotationLineEndingStyle.None,
                isCalloutExists ? ftAnnotation.LineEndingStyle : PdfAnnotationLineEndingStyle.OpenArrow,
                annotationReferencePoints);

            // The border effect grows the rectangle by its width on every side.
            if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
            {
                float borderWidth = PdfAnnotationBorderStyleGenerator.GetBorderEffectWidth(annotation);

                result.Inflate(borderWidth, borderWidth);
            }
            return result;
        }

        #endregion
        #region PUBLIC

        /// <summary>
        /// Calculates annotation rectangle and sets it to <see cref="Tree.Annotations.PdfAnnotation.Rectangle"  />.
        /// </summary>
        public override void SetAnnotationRectangle(Tree.Annotations.PdfAnnotation annotation, System.Drawing.PointF[] annotationReferencePoints)
        {
            // The base call sets Rectangle first; the padding below is the distance from each side
            // of the reference rectangle to that rectangle.
            base.SetAnnotationRectangle(annotation, annotationReferencePoints);
            // Only the first two reference points define the text box, so at least two points are
            // required.
            System.Drawing.RectangleF referenceRect = GeometryHelper.CreateRectangle(annotationReferencePoints[0], annotationReferencePoints[1]);
            // For example, Rectangle (0,0,120,80) and reference (10,5,100,60) give left 10, top
            // 15, right 10, bottom 5, treating Y as bottom-up.
            System.Drawing.RectangleF rect = annotation.Rectangle;
            ((Tree.Annotations.PdfFreeTextAnnotation)annotation).TextPadding =
                new Vintasoft.Imaging.PaddingF(
                    referenceRect.X - rect.X,
                    rect.Height - referenceRect.Height - (referenceRect.Y - rect.Y),
                    rect.Width - referenceRect.Width - (referenceRect.X - rect.X),
                    referenceRect.Y - rect.Y);
        }

        /// <summary>
        /// Determines whether appearance of specified annotation can be set by this generator.
        /// </summary>
        /// <param name="annotation">Annotation.</param>
        /// <returns>
        /// <b>true</b> if appearance of specified annotation can be set by this generator; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanSetAppearance(Tree.Annotations.PdfAnnotation annotation)
        {
            return annotation is Tree.Annotations.PdfFreeTextAnnotation;
        }

        /// <summary>
        /// Generates appearance for specified annotation.
        /// </summary>
        /// <param name="annotation">Annotation for which generate appearance.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="annotation"/> is null.</exception>
        public override void SetAppearance(Tree.Annotations.PdfAnnotation annotation)
        {
            // The cast requires a free text annotation; no null check is done here.
            PdfFreeTextAnnotation _annotation = (PdfFreeTextAnnotation)annotation;

            // create pen
            PdfPen borderPen = new PdfPen(_annotation.TextColor);
            // MatchesFill is turned off, presumably so the stroke is kept apart from the fill
            // color.
            borderPen.MatchesFill = false;
            // set the pen dash pattern according to annotation border style
            SetBorderStyle(borderPen, annotation);

            // The rectangle is moved to the origin because the appearance is drawn in its own
            // coordinate space.
            System.Drawing.RectangleF rect = annotation.Rectangle;
            rect.Location = System.Drawing.PointF.Empty;
            // add padding
            rect = _annotation.TextPadding.ApplyTo(rect);

            // border included inside annotation rectangle
            rect.Inflate(-borderPen.Width / 2f, -borderPen.Width / 2f);

            // For free text the annotation Color is the background, and the TextColor is used for
            // the border and callout.
            System.Drawing.Color backgroundColor = annotation.Color;

            // background brush
            PdfBrush fillBrush = null;
            if (!backgroundColor.IsEmpty)
            {
                fillBrush = new PdfBrush(backgroundColor);
                // This flag is turned off on the background brush.
                fillBrush.IsSuitableForTransparencyGroupObject = false;
            }

            // get annotation graphics
            PdfGraphics graphics = annotation.CreateAppearanceGraphics(PdfAnnotationAppearanceStateType.Normal);
            // The finally block disposes the graphics even when drawing throws.
            try
            {
                // Saving the state lets the transform and clip set below be undone before
                // disposal.
                graphics.SaveGraphicsState();

                // apply the annotation transformation to the graphics
                _annotation.TransformGraphics(graphics);


                System.Drawing.Color borderPenColor = borderPen.Color;
                // The callout is drawn only with a visible, non-zero-width stroke.
                if (!borderPenColor.IsEmpty && borderPen.Width > 0)
                {
                    // draw callout
                    System.Drawing.PointF[] calloutLinePoints =
                        _annotation.CalloutLinePoints;
                    if (calloutLinePoints != null)
                    {
                        // The line ending goes on the start cap, so the first callout point is the
                        // one that gets it.
                        if (_annotation.LineEndingStyle != PdfAnnotationLineEndingStyle.None)
                        {
                            borderPen.StartCap = CreateLineCap(borderPen.Width, _annotation.LineEndingStyle);
                        }
                        // Callout points are in page space; subtracting the rectangle origin
                        // matches the appearance coordinates.
                        GeometryHelper.TranslatePoints(
                            calloutLinePoints,
                            -annotation.Rectangle.X,
                            -annotation.Rectangle.Y);
                        // The callout is drawn before the box fill, so the box covers any part of
                        // it that overlaps.
                        graphics.DrawLines(borderPen, fillBrush, calloutLinePoints);
                    }
                }

                // When border effects apply, the effect draws the background itself, so the plain
                // fill is skipped.
                if (!backgroundColor.IsEmpty && !PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
                    graphics.FillRectangle(fillBrush, rect);

                if (!borderPen.Color.IsEmpty && borderPen.Width > 0)
                {
                    if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
                    {
                        PdfAnnotationBorderStyleGenerator.DrawBorderEffect(annotation, graphics, borderPen, backgroundColor, rect);
                    }
                    else
                    {
                        // draw rectangle
                        graphics.DrawRectangle(borderPen, rect);
                    }
                }
                else
                {
                    // Without a visible stroke the border effect still draws, with a null pen, so
                    // the effect's background fill is not lost.
                    if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
                    {
                        PdfAnnotationBorderStyleGenerator.DrawBorderEffect(annotation, graphics, null, backgroundColor, rect);
                    }
                }

                // draw annotation content
                string contents = _annotation.Contents;
                // Text is drawn only when contents exist and an appearance stream name is
                // available.
                if (!string.IsNullOrEmpty(contents))
                {
                    if (_annotation.GetAppearanceStreamName() != null)
                    {
                        // Clipping to the box keeps text from spilling over the border or the
                        // callout.
                        graphics.IntersectClip(rect);

                        // If stroke width != 0, decrease the rectangle to indent text from border.
                        if (borderPen.Width != 0)
                            rect.Inflate(-borderPen.Width * 2f, -borderPen.Width * 2f);
                        else
                            rect.Inflate(-2f, -2f);
                        // After the inset, the box grows back by 1 on each side; with a 1-point
                        // border the net inset is 1 per side.
                        rect.Inflate(1f, 1f);
                        _annotation.Document.GetAppearanceBuilder().AdjustFontSize(
                            graphics,
                            _annotation.GetAppearanceStreamName(),
                            null,
                            rect,
                            contents,
                            0, 0, false);

                        // Text is drawn only if the text manager set a font; otherwise the box is
                        // left without text.
                        if (graphics.GraphicsState.TextState.TextFont != null)
                        {
                            graphics.DrawString(
                                contents,
                                null,
                                graphics.GraphicsState.TextState.TextFontSize,
                                null,
                                rect.X,
                                rect.Y,
                                rect.Width,
                                rect.Height,
                                _annotation.GetContentAlignment(),
                                true,
                                true,
                                0,
                                false);
                        }
                    }
                }

                // The state is restored while the graphics is still open, before the finally block
                // disposes it.
                graphics.RestoreGraphicsState();
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }


            // clear the generated annotation info
            _annotation.SetRichTextValue(null);
            // The rich text and default font values are cleared after the appearance is generated.
            _annotation.SetDefaultFontName(null);
        }

        #endregion


        /// <summary>
        /// When overridden in a derived class, creates new copy of this
        /// <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </summary>
        /// <returns>
        /// A new copy of this <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </returns>
        public override Tree.Annotations.PdfAnnotationAppearanceGenerator Clone()
        {
            // CopyTo copies the base generator settings into the new instance.
            PdfFreeTextAnnotationAppearanceGenerator generator = new PdfFreeTextAnnotationAppearanceGenerator();
            CopyTo(generator);
            return generator;
        }

        #endregion

    }
}
