using System.Drawing;

namespace AnnotationAppearances
{
    internal partial class FreeTextAnnotationWrapper
    {
        /// <summary>Gets or sets the text.</summary>
        internal string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>Gets or sets the font of the text.</summary>
        internal Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>Gets or sets the colour of the text.</summary>
        internal Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        /// <summary>Gets or sets the alignment of the text.</summary>
        internal ContentAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        /// <summary>Gets or sets a value indicating whether the text is drawn as an outline.</summary>
        internal bool IsTransparent
        {
            get { return transparent; }
            set { transparent = value; }
        }

        /// <summary>Gets or sets a value indicating whether there is space between the border and the text.</summary>
        internal bool HasPadding
        {
            get { return padding; }
            set { padding = value; }
        }
    }
}
