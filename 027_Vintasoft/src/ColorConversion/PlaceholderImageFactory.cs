/*
 * Builds placeholder image data: a default image description created once and cached, and a bitmap
 * that shows caller-supplied text centered in red on a white, red-bordered field.
 */
namespace ColorConversion {
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs;
    using Vintasoft.Imaging.Codecs.Decoders;
    using Vintasoft.Imaging.Codecs.Encoders;
    using Vintasoft.Imaging.UI;

    internal partial class PlaceholderImageFactory {
        static ImageInfo defaultImageInfo;

        /// <summary>
        /// The private constructor keeps the type from being instantiated; its members are static.
        /// </summary>
        PlaceholderImageFactory() {
        }

        static internal ImageInfo DefaultImageInfo() {
            // The description is created on the first call and the same instance is returned on
            // every later call.
            if (defaultImageInfo == null) {
                defaultImageInfo = new ImageInfo(kfk(), kfl(), kfm(), new Palette(), kfn());
            }

            return defaultImageInfo;
        }

        static internal int HorizontalResolution() {
            return 96;
        }

        static internal int VerticalResolution() {
            return 96;
        }

        static internal VintasoftBitmap CreatePlaceholderBitmap(string informatics) {
            Size size = new Size(kfk(), kfl());

            // The bitmap is one pixel smaller than the computed size in each direction, so 100 x
            // 50 gives 99 x 49.
            int width = size.Width - 1;
            int height = size.Height - 1;
            VintasoftBitmap datumImage = VintasoftBitmap.Create(width, height, Vintasoft.Imaging.PixelFormat.Bgra32);

            using (ImageWrapper data = ImageWrapper.FromBitmap(datumImage)) {
                using (Graphics g = System.Drawing.Graphics.FromImage(data.GetImage())) {
                    g.Clear(Color.Transparent);
                    // With width 99, the rectangle spans columns 0 to 98, because the border
                    // outline covers width + 1 pixels and so ends on the last pixel.
                    g.FillRectangle(Brushes.White, new Rectangle(0, 0, width - 1, height - 1));
                    g.DrawRectangle(new Pen(Brushes.Red), new Rectangle(0, 0, width - 1, height - 1));

                    StringFormat oStringFormat = new StringFormat();
                    oStringFormat.Alignment = StringAlignment.Center;
                    oStringFormat.LineAlignment = StringAlignment.Center;

                    // Text is centered both ways inside a box inset 2 pixels from the top-left
                    // corner.
                    g.DrawString(informatics, new Font(new Font(StringTable.kto(), 10), FontStyle.Regular), Brushes.Red,
                        new RectangleF(2, 2, width - 3, height - 3), oStringFormat);
                }
            }

            return datumImage;
        }
    }
}
