/*
 * One page entry of the thumbnail list: a framed square of size + 2 pixels, a 20-pixel caption
 * strip below it with the page text and the 1-based page number, and an optional page image
 * centred in the square. The list control creates it with a fixed index, size, caption and font,
 * hands it an image through SetImage, and calls Draw with the item's on-screen position.
 */
using System;
using System.Drawing;
using Vintasoft.Imaging;

namespace PDFViewEdit
{
    /// <summary>
    /// Мини изображение страницы.
    /// </summary>
    public class Thumbnail : IDisposable
    {
        public enum ImageStatus
        {
            none,
            loading,
            loaded
        }

        private int index = 0;
        private Font font = null;
        private ImageStatus imageStatus = ImageStatus.none;
        private VintasoftImage image = null;
        public ImageStatus ImageStatusValue
        {
            get { return imageStatus; }
            set { imageStatus = value; }
        }
        /// <summary>
        /// Marks the entry loaded even when image is null, so the list does not request it again.
        /// </summary>
        public void SetImage(VintasoftImage image)
        {
            this.image = image;
            imageStatus = ImageStatus.loaded;
        }

        private int size = 96;
        private string pageText = "Page";
        /// <summary>
        /// Mini изображение страницы.
        /// </summary>
        public Thumbnail(int index, int size, string pageText, Font font)
        {
            this.index = index;
            this.size = size;
            this.pageText = pageText;
            this.font = font;
        }
        /// <summary>
        ///  Освободить ресурсы.
        /// </summary>
        public void Dispose()
        {
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
        }
        /// <summary>
        /// Отображение.
        /// </summary>
        public void Draw(Graphics gr, Point offset, bool selected)
        {
            Rectangle rect = new Rectangle(offset, new Size(this.size + 2, this.size + 2));

            gr.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Control, rect);
            gr.DrawRectangle(selected ? Pens.DarkBlue : Pens.Silver, rect);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            // The caption rectangle starts right below the frame and has the frame's width, so the
            // text is centred under the square.
            gr.DrawString(pageText + " " + (index + 1).ToString(), font, selected ? Brushes.DarkBlue : SystemBrushes.ControlText,
                new RectangleF(offset.X, offset.Y + this.size + 2, this.size + 2, 20), sf);

            if (image != null)
            {
                // Centres the image at its own size; e.g. offset (10, 20), size 96 and a 96×72
                // image give the frame (10, 20, 98, 98) and the image at (11, 33).
                int xImage = rect.Left + rect.Width / 2 - image.Width / 2;
                int yImage = rect.Top + rect.Height / 2 - image.Height / 2;
                image.Draw(gr, new Rectangle(xImage, yImage, image.Width, image.Height));
            }
        }
    }
}
