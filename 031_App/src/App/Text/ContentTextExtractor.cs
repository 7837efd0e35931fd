using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Content.TextExtraction;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Reads the text of a content stream (PDF 32000-1, 9.3 and 9.4): the text state, the text and
    /// line matrices, the CTM and form XObjects are followed, and every shown character code becomes
    /// a symbol placed in page space. Codes, their Unicode text and advance widths come from the font.
    /// </summary>
    internal sealed class ContentTextExtractor
    {
        #region Nested types

        /// <summary>
        /// The part of the graphics state that text extraction uses (9.3.1).
        /// </summary>
        sealed class TextState
        {
            internal float[] Ctm = new float[] { 1, 0, 0, 1, 0, 0 };
            internal float CharSpacing;
            internal float WordSpacing;
            internal float HorizontalScaling = 1;
            internal float Leading;
            internal PdfFont Font;
            internal float FontSize;
            internal float Rise;

            internal TextState Clone()
            {
                TextState result = (TextState)MemberwiseClone();
                result.Ctm = (float[])Ctm.Clone();
                return result;
            }
        }

        #endregion


        #region Fields

        /// <summary>The deepest nesting of form XObjects that is followed.</summary>
        const int MaxFormDepth = 32;

        readonly PdfDocument _document;

        readonly List<PdfTextRegionSymbol> _symbols = new List<PdfTextRegionSymbol>();

        readonly Stack<TextState> _stateStack = new Stack<TextState>();

        TextState _state = new TextState();

        PdfDictionary _resources;

        float[] _textMatrix = new float[] { 1, 0, 0, 1, 0, 0 };

        float[] _lineMatrix = new float[] { 1, 0, 0, 1, 0, 0 };

        int _formDepth;

        #endregion


        #region Constructors

        internal ContentTextExtractor(PdfDocument document)
        {
            _document = document;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the symbols read so far, in the order they are shown.
        /// </summary>
        internal PdfTextRegionSymbol[] Symbols
        {
            get { return _symbols.ToArray(); }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Reads the text of a content stream with its resource dictionary.
        /// </summary>
        internal void Execute(byte[] content, PdfDictionary resources)
        {
            if (content == null || content.Length == 0)
                return;
            PdfDictionary savedResources = _resources;
            _resources = resources;
            int depth = _stateStack.Count;
            try
            {
                ContentTokenizer tokenizer = new ContentTokenizer(content);
                List<object> operands = new List<object>();
                string op;
                while (tokenizer.ReadOperation(operands, out op))
                {
                    if (op == "BI")
                    {
                        tokenizer.ReadInlineImage();
                        continue;
                    }
                    try
                    {
                        ExecuteOperator(op, operands);
                    }
                    catch (InvalidCastException)
                    {
                        // an operator with operands of the wrong type is ignored (as readers do)
                    }
                    catch (ArgumentException)
                    {
                        // too few operands: the operator is ignored
                    }
                    catch (PdfException exception)
                    {
                        // a resource that cannot be read is left out and reported
                        _document.AddProcessingError(exception.Message, exception);
                    }
                    catch (System.IO.InvalidDataException exception)
                    {
                        _document.AddProcessingError(exception.Message, exception);
                    }
                }
            }
            finally
            {
                while (_stateStack.Count > depth)
                    _state = _stateStack.Pop();
                _resources = savedResources;
            }
        }

        void ExecuteOperator(string op, List<object> o)
        {
            switch (op)
            {
                // graphics state
                case "q":
                    _stateStack.Push(_state.Clone());
                    break;
                case "Q":
                    if (_stateStack.Count > 0)
                        _state = _stateStack.Pop();
                    break;
                case "cm":
                    _state.Ctm = Multiply(Numbers(o, 6), _state.Ctm);
                    break;

                // text objects
                case "BT":
                    _textMatrix = new float[] { 1, 0, 0, 1, 0, 0 };
                    _lineMatrix = new float[] { 1, 0, 0, 1, 0, 0 };
                    break;
                case "ET":
                    break;

                // text state
                case "Tc":
                    _state.CharSpacing = F(o, 0);
                    break;
                case "Tw":
                    _state.WordSpacing = F(o, 0);
                    break;
                case "Tz":
                    _state.HorizontalScaling = F(o, 0) / 100f;
                    break;
                case "TL":
                    _state.Leading = F(o, 0);
                    break;
                case "Ts":
                    _state.Rise = F(o, 0);
                    break;
                case "Tf":
                    _state.Font = GetFont(((ContentName)o[0]).Value);
                    _state.FontSize = F(o, 1);
                    break;

                // text positioning
                case "Td":
                    MoveToNextLine(F(o, 0), F(o, 1));
                    break;
                case "TD":
                    _state.Leading = -F(o, 1);
                    MoveToNextLine(F(o, 0), F(o, 1));
                    break;
                case "Tm":
                    _lineMatrix = Numbers(o, 6);
                    _textMatrix = (float[])_lineMatrix.Clone();
                    break;
                case "T*":
                    MoveToNextLine(0, -_state.Leading);
                    break;

                // text showing
                case "Tj":
                    ShowText((byte[])o[0]);
                    break;
                case "'":
                    MoveToNextLine(0, -_state.Leading);
                    ShowText((byte[])o[0]);
                    break;
                case "\"":
                    _state.WordSpacing = F(o, 0);
                    _state.CharSpacing = F(o, 1);
                    MoveToNextLine(0, -_state.Leading);
                    ShowText((byte[])o[2]);
                    break;
                case "TJ":
                    foreach (object item in (List<object>)o[0])
                    {
                        if (item is byte[])
                            ShowText((byte[])item);
                        else if (item is double)
                            Advance(-(float)(double)item / 1000f * _state.FontSize * _state.HorizontalScaling);
                    }
                    break;

                // form XObjects
                case "Do":
                    DoXObject(((ContentName)o[0]).Value);
                    break;
            }
        }

        /// <summary>
        /// Starts the next line, offset from the start of the current line (Td).
        /// </summary>
        void MoveToNextLine(float tx, float ty)
        {
            _lineMatrix = Multiply(new float[] { 1, 0, 0, 1, tx, ty }, _lineMatrix);
            _textMatrix = (float[])_lineMatrix.Clone();
        }

        /// <summary>
        /// Moves the text matrix along the text line by a distance in unscaled text space.
        /// </summary>
        void Advance(float tx)
        {
            _textMatrix = Multiply(new float[] { 1, 0, 0, 1, tx, 0 }, _textMatrix);
        }

        /// <summary>
        /// Shows a string (9.4.3, 9.4.4): each character code becomes a symbol at the current text
        /// position, then the position moves by its width and the spacings.
        /// </summary>
        void ShowText(byte[] text)
        {
            PdfFont font = _state.Font;
            if (font == null)
                return;
            int offset = 0;
            while (offset < text.Length)
            {
                uint code;
                int length = font.ReadCode(text, offset, out code);
                if (length <= 0)
                    break;
                offset += length;
                float width = font.GetWidth(code);
                string unicode = font.GetUnicode(code);

                // text rendering matrix without the horizontal scaling: text space to page space
                float[] textToPage = Multiply(_textMatrix, _state.Ctm);
                PointF origin = Transform(textToPage, 0, _state.Rise);
                PointF end = Transform(textToPage, width / 1000f * _state.FontSize * _state.HorizontalScaling, _state.Rise);
                PointF top = Transform(textToPage, 0, _state.Rise + _state.FontSize);
                float advance = Distance(origin, end);
                float size = Distance(origin, top);
                PdfTextSymbol symbol = new PdfTextSymbol(font, code, PdfTextSymbol.ToSymbolCode(unicode), width, 0.001f, true);
                _symbols.Add(new PdfTextRegionSymbol(symbol, unicode, origin, advance, size));

                float tx = width / 1000f * _state.FontSize + _state.CharSpacing;
                if (length == 1 && code == 32)
                    tx += _state.WordSpacing;
                Advance(tx * _state.HorizontalScaling);
            }
        }

        PdfFont GetFont(string name)
        {
            return ContentTextReplacer.GetFont(_document, _resources, name);
        }

        /// <summary>
        /// Reads the text of a form XObject (8.10): its matrix is joined to the CTM.
        /// </summary>
        void DoXObject(string name)
        {
            PdfDictionary xobjects = _resources == null ? null : _resources.GetDictionary("XObject");
            PdfStream form = xobjects == null ? null : xobjects.Get(name) as PdfStream;
            if (form == null || form.GetName("Subtype") != "Form" || _formDepth >= MaxFormDepth)
                return;
            _formDepth++;
            _stateStack.Push(_state.Clone());
            float[] textMatrix = _textMatrix;
            float[] lineMatrix = _lineMatrix;
            try
            {
                PdfArray matrix = form.GetArray("Matrix");
                if (matrix != null && matrix.Count >= 6)
                    _state.Ctm = Multiply(matrix.GetFloats(), _state.Ctm);
                Execute(form.GetDecodedData(), form.GetDictionary("Resources") ?? _resources);
            }
            finally
            {
                _state = _stateStack.Pop();
                _textMatrix = textMatrix;
                _lineMatrix = lineMatrix;
                _formDepth--;
            }
        }

        static float F(List<object> operands, int index)
        {
            object value = operands[index];
            if (value is double)
                return (float)(double)value;
            throw new InvalidCastException();
        }

        static float[] Numbers(List<object> operands, int count)
        {
            float[] result = new float[count];
            for (int i = 0; i < count; i++)
                result[i] = F(operands, i);
            return result;
        }

        /// <summary>
        /// Returns the product m1 x m2 of two matrices [a b c d e f].
        /// </summary>
        static float[] Multiply(float[] m1, float[] m2)
        {
            return new float[]
            {
                m1[0] * m2[0] + m1[1] * m2[2],
                m1[0] * m2[1] + m1[1] * m2[3],
                m1[2] * m2[0] + m1[3] * m2[2],
                m1[2] * m2[1] + m1[3] * m2[3],
                m1[4] * m2[0] + m1[5] * m2[2] + m2[4],
                m1[4] * m2[1] + m1[5] * m2[3] + m2[5],
            };
        }

        static PointF Transform(float[] m, float x, float y)
        {
            return new PointF(x * m[0] + y * m[2] + m[4], x * m[1] + y * m[3] + m[5]);
        }

        static float Distance(PointF a, PointF b)
        {
            return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        #endregion
    }
}
