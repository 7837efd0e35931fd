using System;
using System.Drawing;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// The look of a link text in one state (normal, hovered, clicked): colour and font.
    /// </summary>
    [Serializable]
    public class LinkAppearance : ICloneable
    {

        Color _foreColor = Color.Black;
        AnnotationFont _font = new AnnotationFont(FontFamily.GenericSansSerif.Name, 12f);

        /// <summary>Gets or sets the colour of the text.</summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>Gets or sets the font of the text.</summary>
        public AnnotationFont Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>Creates a copy of the appearance.</summary>
        public object Clone()
        {
            LinkAppearance result = new LinkAppearance();
            result._foreColor = _foreColor;
            result._font = _font == null ? null : (AnnotationFont)_font.Clone();
            return result;
        }

    }

    /// <summary>
    /// The default appearances of annotations.
    /// </summary>
    public static class DefaultAnnotationAppearance
    {

        /// <summary>Gets a new default appearance of a hovered link.</summary>
        public static LinkAppearance LinkHoveredAppearance
        {
            get { return new LinkAppearance(); }
        }

        /// <summary>Gets a new default appearance of a clicked link.</summary>
        public static LinkAppearance LinkClickedAppearance
        {
            get { return new LinkAppearance(); }
        }

    }
}
