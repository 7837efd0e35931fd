/*
 * Turns annotations read from a stream into PDF annotation objects for one page.
 * ConvertToPdfAnnotations loads the collection and hands each item to
 * ConvertAnnotationToPdfAnnotation, which picks a converter by runtime type. Each converter builds
 * a wrapper or appearance object, copies geometry, pens, fonts and colors into it, and calls
 * GetAnnotation to get the finished PDF annotation. All coordinates pass through the same
 * conversion, which scales image pixels by PointsPerPixel and flips Y against the page MediaBox
 * height. One result list is passed down the calls: composite items add their children to it
 * recursively, and link items add two annotations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Annotation;

using AnnotationAppearances;

namespace Vintasoft.Imaging.Annotation.Pdf
{
    /// <summary>
    /// Converts image annotations to the PDF annotations (Vintasoft.Imaging.Pdf.Tree.Annotations.PdfAnnotation).
    /// </summary>
    public static class AnnotationConverter
    {
        #region Constants

        /// <summary>
        /// Scale factor for converting from image pixel units to PDF points.
        /// 1 Pixel = 72 Units / 96 Dpi = 0.75
        /// </summary>
        internal const float PointsPerPixel = 72f / 96f;

        #endregion

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Converts image annotations, stored in stream, to the PDF annotations
        /// (Vintasoft.Imaging.Pdf.Tree.Annotations.PdfAnnotation).
        /// </summary>
        /// <param name="stream">The stream which contains the image annotations.</param>
        /// <param name="imageResolution">Image resolution.</param>
        /// <param name="page">A PDF page.</param>
        /// <returns>PDF annotations (Vintasoft.Imaging.Pdf.Tree.Annotations.PdfAnnotation).</returns>
        public static PdfAnnotation[] ConvertToPdfAnnotations(Stream stream, Resolution imageResolution, PdfPage page)
        {
            // The resolution given here is also passed on to the ruler converters, which use it to
            // build their measurement text.
            AnnotationDataCollection annotationDataList = new AnnotationDataCollection(stream, imageResolution);

            // Shared output list; one input item may add zero, one, two or, when composite, many
            // entries, so the result length need not match the input count.
            List<PdfAnnotation> resultList = new List<PdfAnnotation>();

            for (int i = 0; i < annotationDataList.Count; i++)
            {
                // Items are handled in collection order, and the children of composite items are
                // flattened in place, so the output order follows the input order.
                ConvertAnnotationToPdfAnnotation(annotationDataList[i], imageResolution, resultList, page);
            }
            return resultList.ToArray();
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Builds a PDF border style from an image pen by scaling every length from pixels to
        /// points.
        /// </summary>
        internal static PdfBorderStyle CreateBorderStyle(PdfPage page, AnnotationPen pen)
        {
            PdfBorderStyle result = new PdfBorderStyle(page.Document);

            // Worked value: a 4 px pen gives 4 * 0.75 = 3 points of border width.
            float arbitraryPoints = pen.Width * PointsPerPixel;
            result.Width = arbitraryPoints;
            if (pen.DashPattern != null)
            {
                // Dash entries are multiplied by the border width in points rather than by
                // PointsPerPixel alone, e.g. width 3 pt turns the pattern {2, 1} into {6, 3}; the
                // array from pen.DashPattern is updated in place before it is assigned.
                float[] linePattern = pen.DashPattern;
                for (int i = 0; i < linePattern.Length; i++)
                {
                    linePattern[i] = linePattern[i] * arbitraryPoints;
                }
                result.DashPattern = linePattern;
            }

            // Unlike the dash entries, the offset is scaled by PointsPerPixel only, not by the pen
            // width.
            result.DashOffset = pen.DashOffset * PointsPerPixel;

            // Only Round, Bevel and Miter are mapped; any other join value leaves LineJoinStyle at
            // whatever the new PdfBorderStyle holds.
            switch (pen.LineJoin)
            {
                case AnnotationPenLineJoin.Round:
                    result.LineJoinStyle = GraphicsStateLineJoinStyle.RoundJoin;
                    break;

                case AnnotationPenLineJoin.Bevel:
                    result.LineJoinStyle = GraphicsStateLineJoinStyle.BevelJoin;
                    break;

                case AnnotationPenLineJoin.Miter:
                    result.LineJoinStyle = GraphicsStateLineJoinStyle.MiterJoin;
                    break;
            }
            result.MiterLimit = pen.MiterLimit * PointsPerPixel;
            return result;
        }

        /// <summary>
        /// Converts both opposite corners, not the location plus size, because the Y flip swaps top
        /// and bottom, and then rebuilds a rectangle from the two converted points.
        /// </summary>
        internal static RectangleF ConvertRectangle(PdfPage page, RectangleF rectangle)
        {
            // Example: on a page 792 points high, the pixel rectangle (0, 0, 100, 40) gives the
            // corners (0, 792) and (75, 762).
            PointF[] points = new PointF[]{
                rectangle.Location,
                new PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height)
            };
            ConvertToPdfPoints(page, points);

            return GeometryHelper.GetRectangleByPoints(points);
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Scales only, with no flip, since a size has no origin: 100 x 40 px becomes 75 x 30
        /// points.
        /// </summary>
        private static SizeF ConvertToPdfSize(SizeF size)
        {
            return new SizeF(size.Width * PointsPerPixel, size.Height * PointsPerPixel);
        }

        /// <summary>
        /// Image Y grows downward and PDF Y grows upward from the bottom, so Y is subtracted from
        /// the MediaBox height; e.g. (100, 200) on a 792-point page becomes (75, 642).
        /// </summary>
        private static PointF ConvertToPdfPoint(PdfPage page, PointF point)
        {
            return new PointF(point.X * PointsPerPixel, page.MediaBox.Height - point.Y * PointsPerPixel);
        }

        /// <summary>
        /// Overwrites the caller's array element by element, so callers pass arrays they own and
        /// read the converted values back from them.
        /// </summary>
        private static void ConvertToPdfPoints(PdfPage page, PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = ConvertToPdfPoint(page, points[i]);
            }
        }

        /// <summary>
        /// Dispatches one item by runtime type; the first matching branch wins, so reordering the
        /// checks can change which converter handles a derived type.
        /// </summary>
        private static void ConvertAnnotationToPdfAnnotation(AnnotationData image, Resolution imageResolution, List<PdfAnnotation> annotationList, PdfPage page)
        {
            // Stays null for types no branch handles, in which case nothing is added for the item.
            PdfAnnotation result = null;
            PdfLinkAnnotation resultHyperLinkAnnotation = null;
            // convert sticky note
            if (image is StickyNoteAnnotationData)
            {
                // Sticky notes are checked first; their collapsed form decides the PDF type and
                // their expanded form supplies contents and colors.
                StickyNoteAnnotationData annotation = (StickyNoteAnnotationData)image;
                if (annotation.CollapsedType == StickyNoteAnnotationCollapsedType.Image)
                // convert image with TextAnnotation type
                {
                    // A collapsed image goes through the rectangle converter and so becomes a PDF
                    // rectangle annotation showing that image.
                    result = ConvertToPdfRectangleAnnotation(annotation.CollapsedImageData, page);
                }
                else // convert TextAnnotation
                {
                    // The false flag makes the text converter wrap a PdfRectangleAnnotation
                    // instead of a free text annotation.
                    result = ConvertToPdfTextAnnotation(annotation.CollapsedTextData, page, false);
                }

                // The expanded note text becomes the PDF Contents, which is separate from the
                // collapsed appearance drawn above.
                result.Contents = annotation.ExpandedTextData.Text;
                // The outline color is copied only when the expanded form has a border; otherwise
                // the color set by the collapsed conversion is kept.
                if (annotation.ExpandedTextData.Border)
                    result.Color = annotation.ExpandedTextData.Outline.Color;
                // Only a solid brush has a single color to copy, so other brushes leave the
                // interior color unchanged.
                if (annotation.ExpandedTextData.FillBrush is AnnotationSolidBrush)
                    ((PdfSimpleAnnotation)result).InteriorColor = ((AnnotationSolidBrush)annotation.ExpandedTextData.FillBrush).Color;
            }
            else
            {
                // a composite annotation
                if (image is CompositeAnnotationData)
                {
                    // Children go through this same method with the same list, so nested
                    // composites are flattened to any depth.
                    foreach (AnnotationData data in ((CompositeAnnotationData)image).Items)
                    {
                        ConvertAnnotationToPdfAnnotation(data, imageResolution, annotationList, page);
                    }
                    // Returns early because the composite itself has no PDF counterpart; only its
                    // children are added.
                    return;
                }
                else if (image is EllipseAnnotationData)
                {
                    result = ConvertToPdfEllipseAnnotation((EllipseAnnotationData)image, page);
                }
                else if (image is LinkAnnotationData)
                {
                    // A link yields the visible text box as the result and the clickable link
                    // annotation through the out parameter.
                    result = ConvertToPdfLinkAnnotation((LinkAnnotationData)image, page, out resultHyperLinkAnnotation);
                }
                else if (image is HighlightAnnotationData)
                {
                    result = ConvertToPdfHighlightAnnotation((HighlightAnnotationData)image, page);
                }
                else if (image is StampAnnotationData)
                {
                    result = ConvertToPdfStampAnnotation((StampAnnotationData)image, page);
                }
                else if (image is TextAnnotationData)
                {
                    result = ConvertToPdfTextAnnotation((TextAnnotationData)image, page, true);
                }
                else if (image is ImageAnnotationData || image is RectangleAnnotationData)
                {
                    // Image annotations are cast to RectangleAnnotationData and share the
                    // rectangle converter, which then embeds their image.
                    result = ConvertToPdfRectangleAnnotation((RectangleAnnotationData)image, page);
                }
                else if (image is PolygonAnnotationData)
                {
                    result = ConvertToPdfPolygonAnnotation((PolygonAnnotationData)image, page);
                }
                else if (image is LinesAnnotationData ||
                         image is RulersAnnotationData ||
                         image is AngleAnnotationData)
                {
                    // Rulers and angles are cast to LinesAnnotationData and share the polyline
                    // converter, which picks their specific appearance.
                    result = ConvertToPdfLinesAnnotation((LinesAnnotationData)image, page, imageResolution);
                }
                else if (image is LineAnnotationData ||
                         image is RulerAnnotationData)
                {
                    // Single rulers share the line converter in the same way.
                    result = ConvertToPdfLineAnnotation((LineAnnotationData)image, page, imageResolution);
                }
            }
            // The visible annotation is added before the link so that both appear in that order in
            // the output.
            if (result != null)
                annotationList.Add(result);
            if (resultHyperLinkAnnotation != null)
                annotationList.Add(resultHyperLinkAnnotation);
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.LinkAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfLinkAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfLinkAnnotation(LinkAnnotationData image, PdfPage page, out PdfLinkAnnotation hyperlinkAnnotation)
        {
            // The visible part of a link is a free text box showing the link text, centered, in
            // the link's color and font, with no padding.
            FreeTextAnnotationWrapper freeTextAnnotation = new FreeTextAnnotationWrapper(image, page);
            freeTextAnnotation.Rectangle = GetPdfAnnotationBounds(image, page);
            freeTextAnnotation.Text = image.Text;
            freeTextAnnotation.TextColor = image.LinkAppearance.ForeColor;
            freeTextAnnotation.Font = ConvertToPdfFont(image.LinkAppearance.Font);
            freeTextAnnotation.Alignment = ContentAlignment.MiddleCenter;
            freeTextAnnotation.HasPadding = false;

            // hyperlink annotation
            LinkAnnotationWrapper hyperlinkAnnotationWrapper = new LinkAnnotationWrapper(image, page);
            hyperlinkAnnotationWrapper.HasBorder = false;
            hyperlinkAnnotationWrapper.Border = freeTextAnnotation.Border;
            // The border is built from the outline so that its style is available, then its width
            // is forced to zero so the clickable area draws no frame.
            hyperlinkAnnotationWrapper.Border = CreateBorderStyle(page, image.Outline);
            // set the border width to zero
            hyperlinkAnnotationWrapper.Border.Width = 0;

            // The cast relies on this wrapper being built around a PdfLinkAnnotation in its
            // constructor.
            hyperlinkAnnotation = (PdfLinkAnnotation)hyperlinkAnnotationWrapper.GetAnnotation();

            return freeTextAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.LineAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfLineAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfLineAnnotation(LineAnnotationData image, PdfPage page, Resolution imageResolution)
        {
            // Rulers get their own appearance with text; plain lines use the base line appearance.
            RulerAnnotationData ruler = image as RulerAnnotationData;

            LineAppearance lineAnnotation;
            if (ruler != null)
                lineAnnotation = new RulerAppearance(ruler, page);
            else
                lineAnnotation = new LineAppearance(image, page);

            lineAnnotation.Border = CreateBorderStyle(page, image.Outline);

            // Endpoints come from image space and are converted in place to PDF points before they
            // are assigned.
            PointF[] points = image.GetLinePointsInImageSpace();
            ConvertToPdfPoints(page, points);

            lineAnnotation.Point1 = points[0];
            lineAnnotation.Point2 = points[1];

            // The bounds are grown on every side by the border size so that thick strokes and caps
            // fit; e.g. a span of (10, 10, 100, 50) with a margin of 6 becomes (4, 4, 112, 62).
            RectangleF rect = GeometryHelper.GetRectangleByPoints(points);
            float outlineWidth = GetPdfBorderSize(image.Outline);
            lineAnnotation.Rectangle = new RectangleF(new PointF(rect.X - outlineWidth, rect.Y - outlineWidth), new SizeF(rect.Width + outlineWidth * 2, rect.Height + outlineWidth * 2));

            // ConvertLineCap returns null when there is no cap, leaving that end plain.
            lineAnnotation.StartCap = ConvertLineCap(image.Outline.StartCap);
            lineAnnotation.EndCap = ConvertLineCap(image.Outline.EndCap);

            if (ruler != null)
            {
                RulerAppearance wrapper = (RulerAppearance)lineAnnotation;
                // set ruler text
                wrapper.Text = ruler.GetRulerText(imageResolution);
                wrapper.TextFont = ConvertToPdfFont(ruler.Font);
                wrapper.TextColor = ruler.ForeColor;
                // aggregate size of ruler text and base ruler size
                SizeF textSize = DrawingHelper.GetTextPdfMeasure(wrapper.TextFont, wrapper.Text);
                // Inflate grows each side by the full text size, so the width grows by twice the
                // text width; e.g. text of 40 x 12 adds 80 and 24.
                wrapper.Rectangle = RectangleF.Inflate(wrapper.Rectangle, textSize.Width, textSize.Height);
            }

            return lineAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.PolygonAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfPolygonAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfPolygonAnnotation(PolygonAnnotationData image, PdfPage page)
        {
            // Follows the same steps as the line converter, but with a point list instead of two
            // endpoints.
            PolygonAppearance polygonalAnnotation = new PolygonAppearance(image, page);

            polygonalAnnotation.Border = CreateBorderStyle(page, image.Outline);

            PointF[] points = image.GetLinePointsInImageSpace();
            ConvertToPdfPoints(page, points);

            polygonalAnnotation.Points = points;

            RectangleF rect = GeometryHelper.GetRectangleByPoints(points);
            float outlineWidth = GetPdfBorderSize(image.Outline);
            // The interpolation flag is also passed to the appearance, and when it is set the
            // bounds get an extra margin.
            polygonalAnnotation.UseDefaultFlattenAppearence = image.UseInterpolation;
            if (image.UseInterpolation)
            {
                // Extra margin of a quarter of width plus height on each side; e.g. a 100 x 60
                // span adds 40 on every side.
                outlineWidth += (rect.Width + rect.Height) / 4;
            }
            polygonalAnnotation.Rectangle = new RectangleF(new PointF(rect.X - outlineWidth, rect.Y - outlineWidth), new SizeF(rect.Width + outlineWidth * 2, rect.Height + outlineWidth * 2));

            polygonalAnnotation.StartCap = ConvertLineCap(image.Outline.StartCap);
            polygonalAnnotation.EndCap = ConvertLineCap(image.Outline.EndCap);

            return polygonalAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.LinesAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfPolyLineAnnotation as well as
        /// Vintasoft.Imaging.Annotation.RulersAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfPolyLineAnnotation and
        /// Vintasoft.Imaging.Annotation.AngleAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfPolyLineAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfLinesAnnotation(LinesAnnotationData image, PdfPage page, Resolution imageResolution)
        {
            RulersAnnotationData ruler = image as RulersAnnotationData;
            AngleAnnotationData angle = image as AngleAnnotationData;
            PolylineAppearance polylineAnnotation;
            // Angle is tested before ruler, so an item matching both gets the angle appearance.
            if (angle != null)
                polylineAnnotation = new AngleAppearance(angle, page);
            else if (ruler != null)
                polylineAnnotation = new RulersAppearance(ruler, page);
            else
                polylineAnnotation = new PolylineAppearance(image, page);

            // From here on the steps match the polygon converter: border, points converted in
            // place, padded bounds, then caps.
            polylineAnnotation.Border = CreateBorderStyle(page, image.Outline);

            PointF[] points = image.GetLinePointsInImageSpace();
            ConvertToPdfPoints(page, points);

            polylineAnnotation.Points = points;

            RectangleF rect = GeometryHelper.GetRectangleByPoints(points);
            float outlineWidth = GetPdfBorderSize(image.Outline);
            polylineAnnotation.UseDefaultFlattenAppearence = image.UseInterpolation;
            if (image.UseInterpolation)
            {
                outlineWidth += (rect.Width + rect.Height) / 4;
            }
            polylineAnnotation.Rectangle = new RectangleF(new PointF(rect.X - outlineWidth, rect.Y - outlineWidth), new SizeF(rect.Width + outlineWidth * 2, rect.Height + outlineWidth * 2));

            polylineAnnotation.StartCap = ConvertLineCap(image.Outline.StartCap);
            polylineAnnotation.EndCap = ConvertLineCap(image.Outline.EndCap);

            if (ruler != null)
            {
                RulersAppearance wrapper = (RulersAppearance)polylineAnnotation;
                // set ruler text
                wrapper.RulerText = ruler.GetRulerText(imageResolution);
                wrapper.RulerFont = ConvertToPdfFont(ruler.Font);
                wrapper.RulerColor = ruler.ForeColor;
                // aggregate size of ruler text and base ruler size
                SizeF textSize = DrawingHelper.GetTextPdfMeasure(wrapper.RulerFont, wrapper.RulerText);
                // Same inflation by the full text size as in the single-ruler branch.
                wrapper.Rectangle = RectangleF.Inflate(wrapper.Rectangle, textSize.Width, textSize.Height);
            }

            return polylineAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.StampAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfStampAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfStampAnnotation(StampAnnotationData image, PdfPage page)
        {
            // Builds a stamp with text, font, color and rounded corners inside the converted
            // bounds.
            RubberStampAppearance stampAnnotation = new RubberStampAppearance(image, page);
            stampAnnotation.Rectangle = GetPdfAnnotationBounds(image, page);

            stampAnnotation.Text = image.Text;
            // Unlike the text and link converters, this uses CreateDrawingFont directly, without
            // the 1 / PointsPerPixel size change that ConvertToPdfFont applies.
            stampAnnotation.Font = ObjectConverter.CreateDrawingFont(image.Font);
            // The text color is set only for a solid brush; other brushes leave it unchanged.
            if (image.FontBrush is AnnotationSolidBrush)
            {
                stampAnnotation.TextColor = ((AnnotationSolidBrush)image.FontBrush).Color;
            }

            // The corner radius is a length, so it is scaled like the other sizes: 8 px becomes 6
            // points.
            stampAnnotation.CornerRadius = image.CornerRadius * PointsPerPixel;

            return stampAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.Font to System.Drawing.Font.
        /// </summary>
        private static Font ConvertToPdfFont(AnnotationFont annFont)
        {
            // The temporary font is disposed by the using block; only its family, size and style
            // carry into the new font.
            using (Font font = ObjectConverter.CreateDrawingFont(annFont))
            {
                // Divides by PointsPerPixel, so a 12-point font becomes 16.
                return new Font(font.FontFamily, font.SizeInPoints / PointsPerPixel, font.Style);
            }
        }

        /// <summary>
        /// Evaluates the maximum border size of the Vintasoft.Imaging.Pdf.Tree.Annotations.PdfAnnotation, which is the Vintasoft.Imaging.Annotation.AnnotationPen converted.
        /// </summary>
        private static float GetPdfBorderSize(AnnotationPen pen)
        {
            // the larger size of the start cap and the end cap
            double capSize = Math.Max(pen.StartCap.Style != LineCapStyles.None ? pen.StartCap.Size.Width + pen.StartCap.Size.Height : 0,
                                      pen.EndCap.Style != LineCapStyles.None ? pen.EndCap.Size.Width + pen.EndCap.Size.Height : 0);
            // width of annotation border
            float border = pen.Width;

            // Two pen widths plus the larger cap, in points; e.g. a 2 px pen with a 6 x 6 start
            // cap and no end cap gives 2 * 2 + 12 = 16 px, which is 12 points.
            float borderSize = border * 2 + (float)capSize;

            // return border size
            return borderSize * PointsPerPixel;
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.LineCap to Vintasoft.Imaging.Pdf.Drawing.PdfLineCap.
        /// </summary>
        private static PdfLineCap ConvertLineCap(LineCap cap)
        {
            // A null cap or the None style both give null; otherwise the cap size is scaled, e.g.
            // 8 x 8 px becomes 6 x 6 points.
            if (cap != null && cap.Style != LineCapStyles.None)
                return PdfLineCap.CreateStandardCap(cap.Style, ConvertToPdfSize(cap.Size));
            else
                return null;
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.RectangleAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfRectangleAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfRectangleAnnotation(RectangleAnnotationData image, PdfPage page)
        {
            RectangleAnnotationWrapper squareAnnotation = new RectangleAnnotationWrapper(image, page);

            squareAnnotation.Rectangle = GetPdfAnnotationBounds(image, page);

            // For image annotations the image is embedded as a PDF image resource with automatic
            // compression, and the cast relies on the image data being
            // EmbeddedImageAnnotationData.
            if (image is ImageAnnotationData)
            {
                squareAnnotation.FillImage = new PdfImageResource(page.Document, ((EmbeddedImageAnnotationData)image).Image, PdfCompression.Auto);
            }

            return squareAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.EllipseAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfCircleAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfEllipseAnnotation(EllipseAnnotationData image, PdfPage page)
        {
            // The ellipse only needs its bounds; its pens and colors are left to the appearance
            // built from the item.
            EllipseAppearance circleAnnotation = new EllipseAppearance(image, page);

            circleAnnotation.Rectangle = GetPdfAnnotationBounds(image, page);

            return circleAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.TextAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfFreeTextAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfTextAnnotation(TextAnnotationData image, PdfPage page, bool useFreeText)
        {
            FreeTextAnnotationWrapper freeTextAnnotation;
            // True gives a PdfFreeTextAnnotation; false, used for collapsed sticky notes, wraps a
            // PdfRectangleAnnotation that shares the same text drawing.
            if (useFreeText)
            {
                freeTextAnnotation = new FreeTextAnnotationWrapper(image, page);
            }
            else
            {
                freeTextAnnotation = new FreeTextAnnotationWrapper(image, new PdfRectangleAnnotation(page));
            }

            freeTextAnnotation.Rectangle = GetPdfAnnotationBounds(image, page);

            freeTextAnnotation.Alignment = image.TextAlign;
            freeTextAnnotation.Text = image.Text;
            // The text color is set only for a solid brush; other brushes leave it unchanged.
            if (image.FontBrush is AnnotationSolidBrush)
            {
                freeTextAnnotation.TextColor = ((AnnotationSolidBrush)image.FontBrush).Color;
            }
            freeTextAnnotation.Font = ConvertToPdfFont(image.Font);
            // When set, the wrapper's drawing code outlines the glyphs with a pen PointsPerPixel
            // wide instead of filling them.
            freeTextAnnotation.IsTransparent = image.FontTransparent;

            return freeTextAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Converts Vintasoft.Imaging.Annotation.HighlightAnnotationData to Vintasoft.Imaging.Pdf.Tree.Annotations.PdfHighlightAnnotation.
        /// </summary>
        private static PdfAnnotation ConvertToPdfHighlightAnnotation(HighlightAnnotationData image, PdfPage page)
        {
            HighlightAnnotationWrapper highlightAnnotation = new HighlightAnnotationWrapper(image, page);

            highlightAnnotation.Rectangle = GetPdfAnnotationBounds(image, page);
            // Only Multiply is kept; every other blending mode becomes Normal.
            highlightAnnotation.BlendingMode = image.BlendingMode == Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply ? GraphicsStateBlendMode.Multiply : GraphicsStateBlendMode.Normal;

            return highlightAnnotation.GetAnnotation();
        }

        /// <summary>
        /// Gets the bounds of the image annotation in PDF points.
        /// </summary>
        private static RectangleF GetPdfAnnotationBounds(AnnotationData annotation, PdfPage page)
        {
            // Treats Location as the center: it takes the corner at image Y + H/2, which the flip
            // turns into the lowest PDF Y. E.g. center (200, 100) and size 80 x 40 on a 792-point
            // page give (120, 702) with size 60 x 30.
            return new RectangleF(ConvertToPdfPoint(page, new PointF(annotation.Location.X - annotation.Size.Width / 2,
                                                                     annotation.Location.Y + annotation.Size.Height / 2)),
                                  ConvertToPdfSize(annotation.Size));
        }

        #endregion

        #endregion
    }
}
