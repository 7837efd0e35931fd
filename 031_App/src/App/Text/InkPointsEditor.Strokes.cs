using System.Drawing;

using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
    internal partial class InkPointsEditor
    {
        /// <summary>
        /// Writes the points (all strokes one after the other, as the reference points hold them) to the
        /// strokes of the ink annotation: each stroke keeps its count of points, the last stroke takes the
        /// points beyond them (a new annotation gets one stroke).
        /// </summary>
        void WritePointsToStrokes(PointF[] points)
        {
            PdfInkAnnotation annotation = (PdfInkAnnotation)Annotation;
            PointF[][] strokes = annotation.InkPoints;
            if (strokes == null || strokes.Length == 0)
                strokes = new PointF[1][];
            int start = 0;
            for (int i = 0; i < strokes.Length; i++)
            {
                int count = i == strokes.Length - 1 ? points.Length - start : strokes[i].Length;
                if (count < 0)
                    count = 0;
                if (start + count > points.Length)
                    count = points.Length - start;
                PointF[] stroke = new PointF[count];
                System.Array.Copy(points, start, stroke, 0, count);
                strokes[i] = stroke;
                start += count;
            }
            annotation.InkPoints = strokes;
        }
    }
}
