using System.Drawing;

using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The part of the graphics state (PDF 32000-1, 8.4) that a <see cref="ContentStreamWriter"/>
    /// follows: the text state and the nonstroking colour.
    /// </summary>
    internal sealed class ContentGraphicsState
    {

        #region Fields

        ContentTextState _textState = new ContentTextState();

        Color _nonStrokingRgbColor = Color.Black;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the text state.
        /// </summary>
        internal ContentTextState TextState
        {
            get { return _textState; }
        }

        /// <summary>
        /// Gets or sets the text font size.
        /// </summary>
        internal float TextFontSize
        {
            get { return _textState.TextFontSize; }
            set { _textState.TextFontSize = value; }
        }

        /// <summary>
        /// Gets or sets the nonstroking colour (black at the start, as in PDF).
        /// </summary>
        internal Color NonStrokingRgbColor
        {
            get { return _nonStrokingRgbColor; }
            set { _nonStrokingRgbColor = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the text font.
        /// </summary>
        internal PdfFont GetTextFont()
        {
            return _textState.TextFont;
        }

        internal ContentGraphicsState Clone()
        {
            ContentGraphicsState result = new ContentGraphicsState();
            result._textState = _textState.Clone();
            result._nonStrokingRgbColor = _nonStrokingRgbColor;
            return result;
        }

        #endregion

    }

    /// <summary>
    /// The text state (PDF 32000-1, 9.3): the font and the font size.
    /// </summary>
    internal sealed class ContentTextState
    {
        internal PdfFont TextFont;

        internal float TextFontSize;

        internal ContentTextState Clone()
        {
            return (ContentTextState)MemberwiseClone();
        }
    }
}
