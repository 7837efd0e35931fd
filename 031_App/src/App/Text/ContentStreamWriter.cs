using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    /// <summary>
    /// Writes content elements into a <see cref="ContentStreamBuffer"/> and follows the graphics
    /// state they set (q/Q, Tf, and the nonstroking colour operators g, rg, k).
    /// </summary>
    internal sealed class ContentStreamWriter : IDisposable
    {

        #region Fields

        ContentStreamBuffer _buffer;

        /// <summary>
        /// The resources the font names of Tf operators are looked up in.
        /// </summary>
        PdfResources _resources;

        /// <summary>
        /// Whether closing the writer closes the graphics states and marked-content sequences it opened.
        /// </summary>
        bool _closeOpenBlocks;

        ContentGraphicsState _state = new ContentGraphicsState();

        Stack<ContentGraphicsState> _savedStates = new Stack<ContentGraphicsState>();

        /// <summary>
        /// The closing operators ("Q", "EMC") of the blocks the writer opened, innermost first.
        /// </summary>
        Stack<string> _openBlocks = new Stack<string>();

        #endregion



        #region Constructors

        ContentStreamWriter(ContentStreamBuffer buffer, PdfResources resources, bool closeOpenBlocks)
        {
            _buffer = buffer;
            _resources = resources;
            _closeOpenBlocks = closeOpenBlocks;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a writer that adds to the buffer.
        /// </summary>
        /// <param name="document">The document the content belongs to.</param>
        /// <param name="closeOpenBlocks">Whether closing the writer closes the graphics states and
        /// marked-content sequences it opened.</param>
        internal static ContentStreamWriter Create(PdfDocument document, ContentStreamBuffer buffer, PdfResources resources, bool closeOpenBlocks)
        {
            return new ContentStreamWriter(buffer, resources, closeOpenBlocks);
        }

        /// <summary>
        /// Writes the elements.
        /// </summary>
        internal void WriteElements(IEnumerable<ContentElement> elements)
        {
            foreach (ContentElement element in elements)
                Write(element);
        }

        /// <summary>
        /// Returns the current graphics state.
        /// </summary>
        internal ContentGraphicsState GetGraphicsState()
        {
            return _state;
        }

        /// <summary>
        /// Writes the text font operator.
        /// </summary>
        internal void SetFont(string fontResourceName, float fontSize)
        {
            Write(new TextElement(fontResourceName, fontSize));
        }

        /// <summary>
        /// Writes an RGB colour operator ("rg", or "RG" for stroking).
        /// </summary>
        internal void SetRgbColor(Color color, bool stroking)
        {
            Write(new ContentElement(stroking ? "RG" : "rg", new List<object>(new object[] { color.R / 255.0, color.G / 255.0, color.B / 255.0 })));
        }

        /// <summary>
        /// Removes the written elements: drawing starts from scratch.
        /// </summary>
        internal void ClearContent()
        {
            _buffer.GetElements().Clear();
        }

        /// <summary>
        /// Begins a marked-content sequence with the tag ("/tag BMC").
        /// </summary>
        internal void BeginMarkedContent(string tag)
        {
            Write(new ContentElement("BMC", new List<object>(new object[] { new ContentName(tag) })));
            _openBlocks.Push("EMC");
        }

        /// <summary>
        /// Saves the graphics state ("q").
        /// </summary>
        internal void SaveGraphicsState()
        {
            Write(new ContentElement("q"));
            _openBlocks.Push("Q");
        }

        /// <summary>
        /// Resets the followed graphics state to the initial one (nothing saved).
        /// </summary>
        internal void ResetGraphicsState()
        {
            _state = new ContentGraphicsState();
            _savedStates.Clear();
        }

        /// <summary>
        /// Adds an element as written, without following it.
        /// </summary>
        internal void WriteRaw(ContentElement element)
        {
            _buffer.GetElements().Add(element);
        }

        /// <summary>
        /// Closes the graphics states and marked-content sequences the writer opened (when so created).
        /// </summary>
        public void Dispose()
        {
            if (_closeOpenBlocks)
            {
                while (_openBlocks.Count > 0)
                    Write(new ContentElement(_openBlocks.Pop()));
            }
        }

        /// <summary>
        /// Adds an element and applies it to the followed graphics state.
        /// </summary>
        void Write(ContentElement element)
        {
            _buffer.GetElements().Add(element);
            List<object> operands = element.GetOperands();
            switch (element.GetName())
            {
                case "q":
                    _savedStates.Push(_state.Clone());
                    break;
                case "Q":
                    if (_savedStates.Count > 0)
                        _state = _savedStates.Pop();
                    break;
                case "Tf":
                    TextElement text = element as TextElement;
                    if (text != null)
                    {
                        _state.TextState.TextFont = text.GetFontResourceName() == null || _resources == null ? null : _resources.GetFont(text.GetFontResourceName());
                        _state.TextFontSize = text.GetFontSize();
                    }
                    break;
                case "g":
                case "rg":
                case "k":
                    // g, rg and k take 1, 3 and 4 numbers: gray, RGB and CMYK components
                    float[] components = new float[operands.Count];
                    for (int i = 0; i < components.Length; i++)
                    {
                        if (!(operands[i] is double))
                            return;
                        components[i] = (float)(double)operands[i];
                    }
                    if (components.Length == (element.GetName() == "g" ? 1 : element.GetName() == "rg" ? 3 : 4))
                        _state.NonStrokingRgbColor = ColorConverter.ComponentsToColor(components);
                    break;
            }
        }

        #endregion

    }
}
