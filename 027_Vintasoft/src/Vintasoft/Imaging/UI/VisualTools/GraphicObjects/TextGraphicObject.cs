using System;
using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.GraphicObjects
{
    /// <summary>
    /// A rectangular graphic object with a text in it: the rectangle is filled with <see cref="RectangularGraphicObject.Brush"/>
    /// and outlined with <see cref="RectangularGraphicObject.Pen"/>, the text is drawn with <see cref="FontBrush"/> at the
    /// sides of the rectangle given by <see cref="TextAnchor"/> (two opposite sides, or none of a pair: centred).
    /// </summary>
    /// <remarks>
    /// The text object of the older namespace (UserInteraction.GraphicObjects) places a text alone in the viewer by
    /// anchor and offset; this one belongs to the rectangular objects of this namespace.
    /// </remarks>
    public class TextGraphicObject : RectangularGraphicObject
    {
        string text = string.Empty;
        Font font = new Font("Times New Roman", 12);
        Brush fontBrush = Brushes.Black;
        AnchorType textAnchor = AnchorType.Top | AnchorType.Left;

        public TextGraphicObject()
        {
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        public Font Font
        {
            get { return font; }
            set
            {
                font = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the brush the text is drawn with.
        /// </summary>
        public Brush FontBrush
        {
            get { return fontBrush; }
            set
            {
                fontBrush = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the sides of the rectangle the text keeps to.
        /// </summary>
        public AnchorType TextAnchor
        {
            get { return textAnchor; }
            set
            {
                textAnchor = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Draws the rectangle, then the text in it.
        /// </summary>
        public override void DrawInObjectSpace(ImageViewer viewer, Graphics g)
        {
            base.DrawInObjectSpace(viewer, g);
            if (string.IsNullOrEmpty(text) || font == null || fontBrush == null || Rectangle.IsEmpty)
                return;
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = GetAlignment(AnchorType.Left, AnchorType.Right);
                format.LineAlignment = GetAlignment(AnchorType.Top, AnchorType.Bottom);
                g.DrawString(text, font, fontBrush, Rectangle, format);
            }
        }

        public override object Clone()
        {
            TextGraphicObject copy = new TextGraphicObject();
            CopyTo(copy);
            return copy;
        }

        protected override void CopyTo(RectangularGraphicObject target)
        {
            base.CopyTo(target);
            TextGraphicObject textTarget = target as TextGraphicObject;
            if (textTarget == null)
                return;
            textTarget.text = text;
            textTarget.font = font;
            textTarget.fontBrush = fontBrush;
            textTarget.textAnchor = textAnchor;
        }

        /// <summary>
        /// Returns the alignment on one axis: near at the near side alone, far at the far side alone, else centred.
        /// </summary>
        StringAlignment GetAlignment(AnchorType nearSide, AnchorType farSide)
        {
            bool near = (textAnchor & nearSide) == nearSide;
            bool far = (textAnchor & farSide) == farSide;
            if (near && !far)
                return StringAlignment.Near;
            if (far && !near)
                return StringAlignment.Far;
            return StringAlignment.Center;
        }
    }
}
