using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// Text (ISO 32000-1, 9.4): text in a PDF font is written with text operators, text in a
    /// font of the system is drawn as the outlines of its glyphs.
    /// </summary>
    public sealed partial class PdfGraphics
    {

        #region Methods

        /// <summary>
        /// Draws text in a rectangle.
        /// </summary>
        /// <param name="text">The text; line feeds start new lines.</param>
        /// <param name="font">The font.</param>
        /// <param name="fontSize">The font size.</param>
        /// <param name="brush">The brush the glyphs are filled with.</param>
        /// <param name="rect">The rectangle (y up: its top is rect.Y + rect.Height).</param>
        /// <param name="alignment">The alignment of the text in the rectangle.</param>
        /// <param name="multiline">Whether lines longer than the rectangle are wrapped at spaces.</param>
        public void DrawString(string text, PdfFont font, float fontSize, PdfBrush brush, RectangleF rect,
            PdfContentAlignment alignment, bool multiline)
        {
            if (string.IsNullOrEmpty(text))
                return;
            List<string> lines = SplitLines(text, font, fontSize, multiline ? rect.Width : float.MaxValue);
            float lineHeight = GetLineHeight(font) * fontSize;
            float ascent = font.Ascent / 1000f * fontSize;
            float blockHeight = lines.Count * lineHeight;
            float top;
            bool alignTop = (alignment & PdfContentAlignment.Top) != 0;
            bool alignBottom = (alignment & PdfContentAlignment.Bottom) != 0;
            if (alignTop && !alignBottom)
                top = rect.Bottom;
            else if (alignBottom && !alignTop)
                top = rect.Y + blockHeight;
            else
                top = rect.Y + (rect.Height + blockHeight) / 2;
            bool alignLeft = (alignment & PdfContentAlignment.Left) != 0;
            bool alignRight = (alignment & PdfContentAlignment.Right) != 0;

            string fontName = Resources.GetFontResourceName(font);
            BeginPaint(null, brush);
            _content.Append("BT\n/").Append(fontName).Append(' ');
            AppendNumbers(fontSize);
            _content.Append("Tf\n");
            float previousX = 0, previousY = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                float width = font.MeasureText(lines[i], fontSize);
                float x;
                if (alignLeft && !alignRight)
                    x = rect.X;
                else if (alignRight && !alignLeft)
                    x = rect.Right - width;
                else
                    x = rect.X + (rect.Width - width) / 2;
                float y = top - ascent - i * lineHeight;
                AppendNumbers(x - previousX, y - previousY);
                _content.Append("Td\n");
                AppendHexString(font.EncodeText(lines[i]));
                _content.Append(" Tj\n");
                previousX = x;
                previousY = y;
            }
            _content.Append("ET\n");
            EndPaint();
        }

        /// <summary>
        /// Returns the largest font size at which the text (its lines) fits into a rectangle of the given size.
        /// </summary>
        public float MeasureFontSize(string text, PdfFont font, float width, float height)
        {
            string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            float lineWidth = 0;
            foreach (string line in lines)
                lineWidth = Math.Max(lineWidth, font.MeasureText(line, 1));
            float size = height / (lines.Length * GetLineHeight(font));
            if (lineWidth > 0)
                size = Math.Min(size, width / lineWidth);
            return size;
        }

        /// <summary>
        /// Draws text in a font of the system at a location, as the outlines of its glyphs.
        /// </summary>
        public void DrawString(string text, Font font, PdfBrush brush, PointF location)
        {
            using (GraphicsPath path = CreateTextPath(text, font, new RectangleF(location, SizeF.Empty), StringFormat.GenericDefault))
                FillPath(brush, path);
        }

        /// <summary>
        /// Draws text in a font of the system in a rectangle, as the outlines of its glyphs filled with the brush.
        /// </summary>
        public void DrawString(string text, Font font, PdfBrush brush, RectangleF rect, StringFormat format)
        {
            using (GraphicsPath path = CreateTextPath(text, font, rect, format))
                FillPath(brush, path);
        }

        /// <summary>
        /// Draws text in a font of the system in a rectangle, as the outlines of its glyphs stroked with the pen.
        /// </summary>
        public void DrawString(string text, Font font, PdfPen pen, RectangleF rect, StringFormat format)
        {
            using (GraphicsPath path = CreateTextPath(text, font, rect, format))
                DrawPath(pen, path);
        }

        /// <summary>
        /// Returns the outlines of the glyphs of text (the em size is the size of the font in points),
        /// upright in the y-up space of the page: the text hangs below a location, and the near line
        /// alignment of a rectangle is its top (rect.Y + rect.Height).
        /// </summary>
        static GraphicsPath CreateTextPath(string text, Font font, RectangleF rect, StringFormat format)
        {
            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            if (string.IsNullOrEmpty(text))
                return path;
            if (rect.Size.IsEmpty)
                path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, rect.Location, format);
            else
                path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, rect, format);
            // the glyphs are laid out y-down: mirrored about the middle of the rectangle
            using (Matrix mirror = new Matrix(1, 0, 0, -1, 0, rect.Y + rect.Bottom))
                path.Transform(mirror);
            return path;
        }

        /// <summary>
        /// Returns the distance of lines of the font for the font size 1.
        /// </summary>
        static float GetLineHeight(PdfFont font)
        {
            float height = (font.Ascent - font.Descent) / 1000f;
            return height > 0 ? height : 1;
        }

        /// <summary>
        /// Splits text into lines at line feeds and, where a line is wider than the given width, at spaces.
        /// </summary>
        static List<string> SplitLines(string text, PdfFont font, float fontSize, float width)
        {
            List<string> result = new List<string>();
            foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                string line = null;
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line == null ? word : line + " " + word;
                    if (line != null && font.MeasureText(candidate, fontSize) > width)
                    {
                        result.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                result.Add(line ?? string.Empty);
            }
            return result;
        }

        /// <summary>
        /// Writes bytes as a hexadecimal string.
        /// </summary>
        void AppendHexString(byte[] data)
        {
            _content.Append('<');
            foreach (byte b in data)
                _content.Append(b.ToString("X2"));
            _content.Append('>');
        }

        #endregion

    }
}
