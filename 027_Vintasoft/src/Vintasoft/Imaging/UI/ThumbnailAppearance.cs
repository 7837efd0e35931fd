using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// The look of a thumbnail in the <see cref="ThumbnailViewer"/>: its background and its border.
    /// </summary>
    public class ThumbnailAppearance
    {
        Color backColor = Color.Transparent;
        Brush backgroundBrush;
        Color borderColor = Color.Transparent;
        ButtonBorderStyle borderStyle = ButtonBorderStyle.Solid;
        int borderWidth = 1;

        /// <summary>
        /// Gets or sets the background color; setting it replaces the background brush (none for a transparent color).
        /// </summary>
        public Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                backgroundBrush = value.A == 0 ? null : new SolidBrush(value);
            }
        }

        /// <summary>
        /// Gets or sets the brush that fills the thumbnail background, or null for none.
        /// </summary>
        public Brush BackgroundBrush
        {
            get { return backgroundBrush; }
            set { backgroundBrush = value; }
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        public ButtonBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; }
        }

        /// <summary>
        /// Gets or sets the border width, in pixels.
        /// </summary>
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }
    }
}
