/*
 * Keeps an annotation's geometry in step with edits to the reference points of its graphics
 * figure. Each change is applied to the annotation first and only then stored in the figure, so
 * ApplyPointsToAnnotation still compares against the old points. When translation checking is on
 * and the change is a pure translation, only the annotation rectangle is shifted. Any other change
 * lets the annotation's appearance generator, or a new default generator, recompute the rectangle
 * from the points.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

using System.Collections.Generic;
using System.Drawing;
using System;

namespace App.Text
{
    internal class AnnotationPointsEditor : GraphicsFigurePointsEditor
    {
        internal AnnotationPointsEditor(PdfAnnotationGraphicsFigure figure)
            : base(figure)
        {
        }

        public PdfAnnotation Annotation
        {
            get
            {
                return ((PdfAnnotationGraphicsFigure)Figure).Annotation;
            }
        }

        /// <summary>
        /// An index equal to the current count appends a point: with 3 existing points, index 3
        /// gives a 4-element array for the annotation update, and then the point is added to the
        /// figure. An index larger than the count throws when the array is written.
        /// </summary>
        public override void SetPoint(int index, PointF newValue)
        {
            PointF[] points;
            if (index < Figure.ReferencePoints.Count)
            {
                points = Figure.ReferencePoints.ToArray();
            }
            else
            {
                points = new PointF[Figure.ReferencePoints.Count + 1];
                Figure.ReferencePoints.CopyTo(points, 0);
            }
            points[index] = newValue;
            // Single-point edits pass false, so they always recompute the rectangle instead of
            // testing for a translation.
            ApplyPointsToAnnotation(false, points);
            if (index == Figure.ReferencePoints.Count)
            {
                Figure.ReferencePoints.Add(newValue);
                return;
            }
            Figure.ReferencePoints[index] = newValue;
        }

        public override void SetPoints(PointF[] points, bool checkTranslateTransform)
        {
            ApplyPointsToAnnotation(checkTranslateTransform, points);
            Figure.ReferencePoints.ClearAndAddRange(points);
        }

        internal void ApplyPointsToAnnotation(bool checkTranslateTransform, params PointF[] points)
        {
            PdfAnnotation pdfAnnotation;
            RectangleF rectangleF;
            PointF offset;
            if (checkTranslateTransform)
            {
                pdfAnnotation = Annotation;
                // The offset is the shift shared by all points. An empty offset means nothing
                // moved, so the rectangle is left unchanged.
                if (PdfAnnotationGraphicsFigure.GetIsTranslateTransform(Figure.ReferencePoints.ToArray(), points, out offset))
                {
                    if (!offset.IsEmpty)
                    {
                        rectangleF = pdfAnnotation.Rectangle;
                        rectangleF.Offset(offset);
                        pdfAnnotation.Rectangle = rectangleF;
                    }
                    return;
                }
            }
            PdfAnnotationAppearanceGenerator pdfAnnotationAppearanceGenerator = Annotation.AppearanceGenerator;
            if (pdfAnnotationAppearanceGenerator == null)
            {
                pdfAnnotationAppearanceGenerator = new PdfAnnotationAppearanceGenerator();
            }
            pdfAnnotationAppearanceGenerator.SetAnnotationRectangle(Annotation, points);
        }
    }
}
