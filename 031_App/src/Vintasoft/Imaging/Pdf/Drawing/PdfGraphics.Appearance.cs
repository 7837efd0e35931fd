using System;
using System.Collections.Generic;
using System.Drawing;

using App.Text;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// The content-element side of the graphics: a <see cref="ContentStreamWriter"/> that writes
    /// content elements in order with the drawing, and follows the graphics state they set.
    /// </summary>
    public sealed partial class PdfGraphics
    {

        #region Fields

        /// <summary>
        /// The content elements (when the writer is used): the drawing is added to them in order.
        /// </summary>
        ContentStreamBuffer _buffer;

        ContentStreamWriter _writer;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGraphics"/> class that draws into a content buffer.
        /// </summary>
        PdfGraphics(ContentStreamBuffer buffer, PdfResources resources, bool closeOpenBlocks)
        {
            _buffer = buffer;
            _resources = resources;
            _writer = ContentStreamWriter.Create(resources.Document, buffer, resources, closeOpenBlocks);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the graphics state the content elements written so far set.
        /// </summary>
        internal ContentGraphicsState GraphicsState
        {
            get { return GetContentWriter().GetGraphicsState(); }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a graphics that draws into a content buffer.
        /// </summary>
        /// <param name="document">The document of the resources.</param>
        /// <param name="closeOpenBlocks">Whether disposing the graphics closes the graphics states and
        /// marked-content sequences its writer opened.</param>
        internal static PdfGraphics CreateForBuffer(ContentStreamBuffer buffer, PdfResources resources, PdfDocument document, bool closeOpenBlocks)
        {
            return new PdfGraphics(buffer, resources, closeOpenBlocks);
        }

        /// <summary>
        /// Returns the content writer; what was drawn before is added to its elements first.
        /// </summary>
        internal ContentStreamWriter GetContentWriter()
        {
            if (_writer == null)
            {
                _buffer = new ContentStreamBuffer();
                _writer = ContentStreamWriter.Create(Resources.Document, _buffer, Resources, true);
            }
            FlushContent();
            return _writer;
        }

        /// <summary>
        /// Returns the largest font size at which the text fits into a rectangle of the given size.
        /// </summary>
        /// <param name="padding">The distance kept from each side of the rectangle.</param>
        /// <param name="multiline">Whether lines longer than the width are wrapped at spaces.</param>
        /// <param name="lineBreaks">Whether the line feeds of the text start new lines (otherwise they count as spaces).</param>
        /// <param name="minFontSize">The smallest size returned (0: no limit).</param>
        /// <param name="maxFontSize">The largest size returned (0: no limit).</param>
        internal float FitFontSize(string text, PdfFont font, float width, float height, float padding, bool multiline, bool lineBreaks, float minFontSize, float maxFontSize)
        {
            text = text ?? string.Empty;
            if (!lineBreaks)
                text = text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            width -= 2 * padding;
            height -= 2 * padding;
            float size = MeasureFontSize(text, font, width, height);
            if (multiline)
            {
                // the size grows while the wrapped lines still fit the height
                float lineHeight = GetLineHeight(font);
                float low = size, high = Math.Max(size, height / lineHeight);
                for (int i = 0; i < 20; i++)
                {
                    float middle = (low + high) / 2;
                    if (middle > 0 && SplitLines(text, font, middle, width).Count * lineHeight * middle <= height && FitsWidth(text, font, middle, width))
                        low = middle;
                    else
                        high = middle;
                }
                size = low;
            }
            if (maxFontSize > 0 && size > maxFontSize)
                size = maxFontSize;
            if (minFontSize > 0 && size < minFontSize)
                size = minFontSize;
            return size;
        }

        /// <summary>
        /// Draws text in a rectangle.
        /// </summary>
        /// <param name="font">The font (null: the font of the graphics state).</param>
        /// <param name="brush">The brush (null: the nonstroking colour of the graphics state).</param>
        /// <param name="multiline">Whether lines longer than the rectangle are wrapped at spaces.</param>
        /// <param name="clip">Whether the text is clipped to the rectangle.</param>
        /// <param name="maxLineCount">The number of lines drawn at most (0: all).</param>
        /// <param name="autoFontSize">Whether the font size is the largest at which the text fits the rectangle.</param>
        public void DrawString(string text, PdfFont font, float fontSize, PdfBrush brush, float x, float y, float width, float height,
            PdfContentAlignment alignment, bool multiline, bool clip, int maxLineCount, bool autoFontSize)
        {
            if (font == null)
                font = GraphicsState.GetTextFont();
            if (brush == null)
                brush = new PdfBrush(GraphicsState.NonStrokingRgbColor);
            if (font == null || string.IsNullOrEmpty(text))
                return;
            if (autoFontSize)
                fontSize = FitFontSize(text, font, width, height, 0, multiline, true, 0, 0);
            if (maxLineCount > 0)
            {
                List<string> lines = SplitLines(text, font, fontSize, multiline ? width : float.MaxValue);
                if (lines.Count > maxLineCount)
                    lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
                text = string.Join("\n", lines.ToArray());
                multiline = false;
            }
            RectangleF rect = new RectangleF(x, y, width, height);
            if (clip)
            {
                SaveGraphicsState();
                IntersectClip(rect);
            }
            DrawString(text, font, fontSize, brush, rect, alignment, multiline);
            if (clip)
                RestoreGraphicsState();
        }

        /// <summary>
        /// Returns whether each word of the text fits the width at the font size.
        /// </summary>
        static bool FitsWidth(string text, PdfFont font, float fontSize, float width)
        {
            foreach (string word in text.Replace('\n', ' ').Split(' '))
                if (font.MeasureText(word, fontSize) > width)
                    return false;
            return true;
        }

        /// <summary>
        /// Adds what was drawn since the last call to the content elements.
        /// </summary>
        void FlushContent()
        {
            if (_content.Length > 0)
            {
                _writer.WriteRaw(new NamedContentNode(_content.ToString().TrimEnd('\n')));
                _content.Length = 0;
            }
        }

        /// <summary>
        /// Returns the content stream data of the drawing and closes the writer.
        /// </summary>
        byte[] GetContentData()
        {
            if (_writer == null)
                return System.Text.Encoding.ASCII.GetBytes(_content.ToString());
            FlushContent();
            _writer.Dispose();
            return _buffer.GetBytes();
        }

        #endregion

    }
}
