using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Text of the content renderer (PDF 32000-1, 9.3 and 9.4): text objects, the text state, and the
    /// text-showing operators; glyphs are drawn from the outlines of an embedded TrueType font program, else
    /// with a System.Drawing font of the same kind (serif, sans serif, monospace; bold, italic), and are
    /// advanced by the widths of the PDF font.
    /// </summary>
    internal sealed partial class ContentRenderer
    {
        #region Fields

        /// <summary>The text matrix and the text line matrix (9.4.2).</summary>
        Matrix _textMatrix = new Matrix();
        Matrix _lineMatrix = new Matrix();

        #endregion


        #region Methods

        /// <summary>
        /// Executes a text object, text state or text-showing operator; returns false for any other operator.
        /// </summary>
        bool ExecuteTextOperator(string op, List<object> o)
        {
            switch (op)
            {
                case "BT":
                    _textMatrix.Reset();
                    _lineMatrix.Reset();
                    return true;
                case "ET":
                    return true;
                case "Tc":
                    _state.CharSpacing = F(o, 0);
                    return true;
                case "Tw":
                    _state.WordSpacing = F(o, 0);
                    return true;
                case "Tz":
                    _state.HorizontalScaling = F(o, 0);
                    return true;
                case "TL":
                    _state.Leading = F(o, 0);
                    return true;
                case "Ts":
                    _state.Rise = F(o, 0);
                    return true;
                case "Tr":
                    _state.TextRenderMode = (int)F(o, 0);
                    return true;
                case "Tf":
                    _state.Font = GetFont(((ContentName)o[0]).Value);
                    _state.FontSize = F(o, 1);
                    return true;
                case "Td":
                    MoveTextLine(F(o, 0), F(o, 1));
                    return true;
                case "TD":
                    _state.Leading = -F(o, 1);
                    MoveTextLine(F(o, 0), F(o, 1));
                    return true;
                case "Tm":
                    _textMatrix.Dispose();
                    _lineMatrix.Dispose();
                    _textMatrix = new Matrix(F(o, 0), F(o, 1), F(o, 2), F(o, 3), F(o, 4), F(o, 5));
                    _lineMatrix = _textMatrix.Clone();
                    return true;
                case "T*":
                    MoveTextLine(0, -_state.Leading);
                    return true;
                case "Tj":
                    ShowText((byte[])o[0]);
                    return true;
                case "'":
                    MoveTextLine(0, -_state.Leading);
                    ShowText((byte[])o[0]);
                    return true;
                case "\"":
                    _state.WordSpacing = F(o, 0);
                    _state.CharSpacing = F(o, 1);
                    MoveTextLine(0, -_state.Leading);
                    ShowText((byte[])o[2]);
                    return true;
                case "TJ":
                    foreach (object item in (List<object>)o[0])
                    {
                        if (item is byte[])
                            ShowText((byte[])item);
                        else if (item is double)
                            AdvanceText(-(float)(double)item / 1000f * _state.FontSize * _state.HorizontalScaling / 100f);
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Starts a new text line offset from the start of the current line (Td).
        /// </summary>
        void MoveTextLine(float tx, float ty)
        {
            _lineMatrix.Translate(tx, ty, MatrixOrder.Prepend);
            _textMatrix.Dispose();
            _textMatrix = _lineMatrix.Clone();
        }

        void AdvanceText(float tx)
        {
            _textMatrix.Translate(tx, 0, MatrixOrder.Prepend);
        }

        /// <summary>
        /// Returns the font of a resource name (null when it cannot be read).
        /// </summary>
        PdfFont GetFont(string name)
        {
            return _document == null ? null : ContentTextReplacer.GetFont(_document, _resources, name);
        }

        /// <summary>
        /// Shows a string (9.4.3, 9.4.4): draws each glyph and advances the text matrix by its width.
        /// </summary>
        void ShowText(byte[] text)
        {
            PdfFont font = _state.Font;
            if (font == null)
                return;
            float scale = _state.HorizontalScaling / 100f;
            bool draw = !IsContentHidden && _state.TextRenderMode != 3 && _state.TextRenderMode != 7 && _state.FontSize != 0;
            int offset = 0;
            while (offset < text.Length)
            {
                uint code;
                int length = font.ReadCode(text, offset, out code);
                offset += length;
                if (draw)
                    DrawGlyph(font, code);
                float advance = font.GetWidth(code) / 1000f * _state.FontSize + _state.CharSpacing;
                if (length == 1 && code == 32)
                    advance += _state.WordSpacing;
                AdvanceText(advance * scale);
            }
        }

        /// <summary>
        /// Draws the glyph of a code at the origin of the text matrix: its outline in an embedded TrueType
        /// or CFF font program, else its text in a System.Drawing font.
        /// </summary>
        void DrawGlyph(PdfFont font, uint code)
        {
            FontProgramData program = font.GetTrueTypeProgram();
            int glyphIndex = program == null ? 0 : font.GetGlyphIndex(code);
            if (glyphIndex > 0 && glyphIndex < program.GetGlyphCount())
            {
                GraphicsPath outline = program.GetGlyphPath(glyphIndex);
                if (outline == null || outline.PointCount == 0)
                    return;
                float unit = _state.FontSize / program.GetUnitsPerEm();
                using (GraphicsPath glyph = (GraphicsPath)outline.Clone())
                using (Matrix m = new Matrix(unit * _state.HorizontalScaling / 100f, 0, 0, unit, 0, _state.Rise))
                    PaintGlyph(glyph, m);
                return;
            }
            CffCidFontProgram cff = font.GetCffProgram();
            int cffGlyphIndex = cff == null ? 0 : font.GetCffGlyphIndex(code);
            if (cffGlyphIndex > 0 && cffGlyphIndex < cff.GetGlyphCount())
            {
                GraphicsPath outline = cff.GetGlyphPath(cffGlyphIndex);
                if (outline == null || outline.PointCount == 0)
                    return;
                float unit = _state.FontSize * cff.GetFontMatrixScale();
                using (GraphicsPath glyph = (GraphicsPath)outline.Clone())
                using (Matrix m = new Matrix(unit * _state.HorizontalScaling / 100f, 0, 0, unit, 0, _state.Rise))
                    PaintGlyph(glyph, m);
                return;
            }
            string text = font.GetUnicode(code);
            if (string.IsNullOrEmpty(text) || char.IsWhiteSpace(text[0]))
                return;
            string name = font.FontName ?? string.Empty;
            FontFamily family = name.IndexOf("Courier", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Mono", StringComparison.OrdinalIgnoreCase) >= 0
                ? FontFamily.GenericMonospace
                : name.IndexOf("Times", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Serif", StringComparison.OrdinalIgnoreCase) >= 0 && name.IndexOf("Sans", StringComparison.OrdinalIgnoreCase) < 0
                    ? FontFamily.GenericSerif
                    : FontFamily.GenericSansSerif;
            FontStyle style = FontStyle.Regular;
            if (name.IndexOf("Bold", StringComparison.OrdinalIgnoreCase) >= 0)
                style |= FontStyle.Bold;
            if (name.IndexOf("Italic", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Oblique", StringComparison.OrdinalIgnoreCase) >= 0)
                style |= FontStyle.Italic;
            if (!family.IsStyleAvailable(style))
                style = FontStyle.Regular;
            const float emSize = 1000f;
            float ascent = emSize * family.GetCellAscent(style) / family.GetEmHeight(style);
            using (GraphicsPath glyph = new GraphicsPath(FillMode.Winding))
            {
                glyph.AddString(text, family, (int)style, emSize, new PointF(0, 0), StringFormat.GenericTypographic);
                float size = _state.FontSize / emSize;
                // glyph space (y down from the top of the cell) to text space
                using (Matrix m = new Matrix(size * _state.HorizontalScaling / 100f, 0, 0, -size, 0, ascent * size + _state.Rise))
                    PaintGlyph(glyph, m);
            }
        }

        /// <summary>
        /// Paints a glyph outline by the text rendering mode; the matrix maps the outline to text space.
        /// </summary>
        void PaintGlyph(GraphicsPath glyph, Matrix glyphToText)
        {
            glyphToText.Multiply(_textMatrix, MatrixOrder.Append);
            glyphToText.Multiply(_state.Ctm, MatrixOrder.Append);
            glyphToText.Multiply(_device, MatrixOrder.Append);
            _graphics.ResetTransform();
            glyph.Transform(glyphToText);
            int mode = _state.TextRenderMode & 3;
            if ((mode == 0 || mode == 2) && _state.FillColor.HasValue)
            {
                using (Brush brush = new SolidBrush(WithAlpha(_state.FillColor.Value, _state.FillAlpha)))
                    _graphics.FillPath(brush, glyph);
            }
            if ((mode == 1 || mode == 2) && _state.StrokeColor.HasValue)
            {
                using (Pen pen = new Pen(WithAlpha(_state.StrokeColor.Value, _state.StrokeAlpha), 1))
                    _graphics.DrawPath(pen, glyph);
            }
        }

        #endregion
    }
}
