using System.Drawing;

using App.Text;

using Vintasoft.Imaging.Pdf.Content;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// Drawing on a canvas (content that is rendered, not stored), drawing of form XObjects and of
    /// text lines at a point (with the text state of the line).
    /// </summary>
    public sealed partial class PdfGraphics
    {

        /// <summary>
        /// The text state set through this graphics (character spacing, word spacing, horizontal scaling
        /// in percent), which <see cref="MeasureString"/> takes into account.
        /// </summary>
        float _characterSpacing;

        float _wordSpacing;

        float _horizontalTextScaling = 100;

        /// <summary>
        /// Returns a graphics that draws into a content buffer; without resources the graphics only
        /// measures (what it writes goes nowhere).
        /// </summary>
        internal static PdfGraphics Create(ContentStreamBuffer buffer, PdfResources resources, PdfDocument document, bool closeOpenBlocks)
        {
            if (resources == null)
                return new PdfGraphics(null, false);
            return CreateForBuffer(buffer, resources, document, closeOpenBlocks);
        }

        /// <summary>
        /// Sets the character spacing, in unscaled text space units ("Tc").
        /// </summary>
        public void SetCharacterSpacing(float value)
        {
            _characterSpacing = value;
            AppendNumbers(value);
            _content.Append("Tc\n");
        }

        /// <summary>
        /// Sets the word spacing, in unscaled text space units ("Tw").
        /// </summary>
        public void SetWordSpacing(float value)
        {
            _wordSpacing = value;
            AppendNumbers(value);
            _content.Append("Tw\n");
        }

        /// <summary>
        /// Sets the horizontal scaling of text, in percent of the normal width ("Tz").
        /// </summary>
        public void SetHorizontalTextScaling(float value)
        {
            _horizontalTextScaling = value;
            AppendNumbers(value);
            _content.Append("Tz\n");
        }

        /// <summary>
        /// Draws a line of text that starts at a point of its baseline.
        /// </summary>
        public void DrawString(string text, PdfFont font, float fontSize, PdfBrush brush, PointF location)
        {
            if (string.IsNullOrEmpty(text))
                return;
            string fontName = Resources.GetFontResourceName(font);
            BeginPaint(null, brush);
            _content.Append("BT\n/").Append(fontName).Append(' ');
            AppendNumbers(fontSize);
            _content.Append("Tf\n");
            AppendNumbers(location.X, location.Y);
            _content.Append("Td\n");
            AppendHexString(font.EncodeText(text));
            _content.Append(" Tj\nET\n");
            EndPaint();
        }

        /// <summary>
        /// Measures a line of text drawn at a point of its baseline: the box from the descent to the ascent
        /// of the font, relative to the point (y up), with the spacing and scaling set through this graphics.
        /// </summary>
        public void MeasureString(string text, PdfFont font, float fontSize,
            out float relativeX, out float relativeY, out float width, out float height)
        {
            int spaces = 0;
            foreach (char c in text)
                if (c == ' ')
                    spaces++;
            relativeX = 0;
            relativeY = font.Descent / 1000f * fontSize;
            width = (font.MeasureText(text, fontSize) + _characterSpacing * text.Length + _wordSpacing * spaces) * _horizontalTextScaling / 100f;
            height = (font.Ascent - font.Descent) / 1000f * fontSize;
        }

        /// <summary>
        /// Returns a graphics whose drawing becomes the next operators of the canvas when the graphics is disposed.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="resources">The resources the drawing names its fonts, images and graphics states in.</param>
        /// <param name="document">The document of the resources.</param>
        internal static PdfGraphics CreateFromPdfCanvas(PdfCanvas canvas, PdfResources resources, PdfDocument document)
        {
            ContentStreamBuffer buffer = new ContentStreamBuffer();
            canvas.Operators.Add(new PdfRenderingOperator(buffer));
            return CreateForBuffer(buffer, resources, document, true);
        }

        /// <summary>
        /// Draws a form XObject so that its bounding box fills the rectangle ("Do").
        /// </summary>
        /// <param name="form">The form XObject.</param>
        /// <param name="rect">The rectangle, in the current coordinate system.</param>
        internal void DrawForm(PdfFormXObjectResource form, RectangleF rect)
        {
            RectangleF box = form.BoundingBox;
            if (box.Width == 0 || box.Height == 0)
                return;
            string name = Resources.AddResource("XObject", form, "Fm");
            float scaleX = rect.Width / box.Width;
            float scaleY = rect.Height / box.Height;
            SaveGraphicsState();
            MultiplyTransform(scaleX, 0, 0, scaleY, rect.X - box.X * scaleX, rect.Y - box.Y * scaleY);
            _content.Append('/').Append(name).Append(" Do\n");
            RestoreGraphicsState();
        }

    }
}
