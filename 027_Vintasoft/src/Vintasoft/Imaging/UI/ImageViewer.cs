using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Control which displays the focused image of its image collection at its own size, scrolled by the
    /// scroll bars.
    /// </summary>
    public class ImageViewer : ImageViewerBase
    {
        /// <summary>
        /// Gets the displayed (focused) image, or null when no image is focused.
        /// </summary>
        public VintasoftImage Image
        {
            get
            {
                if (FocusedIndex < 0 || FocusedIndex >= Images.Count)
                    return null;
                return Images[FocusedIndex];
            }
        }

        /// <summary>
        /// Calculates the scroll sizes: the size of the displayed image.
        /// </summary>
        protected override Size CalculateScrolls()
        {
            VintasoftImage image = Image;
            if (image == null)
                return Size.Empty;
            return new Size(image.Width, image.Height);
        }

        /// <summary>
        /// Shows the newly focused image.
        /// </summary>
        protected override void OnFocusedIndexChanged(FocusedIndexChangedEventArgs e)
        {
            base.OnFocusedIndexChanged(e);
            SetAutoScrollMinSizeAndInvalidate(CalculateScrolls());
        }

        /// <summary>
        /// Paints the background and the displayed image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            PaintBackground(e);
            VintasoftImage image = Image;
            if (image != null)
            {
                Point offset = GetScrollOffset();
                image.Draw(e.Graphics, new Rectangle(-offset.X, -offset.Y, image.Width, image.Height));
            }
            base.OnPaint(e);
            EndInvalidate(image != null);
        }
    }
}
