/*
 * Exposes a bitmap's size, bit depth and resolution as page metadata, reading every value from the
 * bitmap on each access instead of keeping copies. Setting Resolution writes through to the bitmap
 * and raises the change notification.
 */
namespace Vintasoft.Imaging.Metadata
{
    using System.ComponentModel;

    public class BitmapMetadata : PageMetadata
    {
        private VintasoftBitmap bitmap;

        internal BitmapMetadata(VintasoftBitmap bitmap) : base(ColorConversion.StringTable.GetBitmapMetadataName())
        {
            this.bitmap = bitmap;
        }

        [Category("Bitmap"), Description("Bitmap data size, in bytes.")]
        public long BitmapDataSize
        {
            get
            {
                // Stride times height; with a stride of 400 bytes and 300 rows the size is 120000
                // bytes.
                return VintasoftBitmap.GetStride(this.bitmap.PixelFormat, this.bitmap.Width) * this.bitmap.Height;
            }
        }

        [Category("Bitmap")]
        public override int BitsPerPixel
        {
            get
            {
                return this.bitmap.BitsPerPixel;
            }
        }

        [Category("Bitmap"), Description("Indicates whether the information about image resolution is stored in a bitmap.")]
        public override bool HasResolution
        {
            get
            {
                // Reported as true for every bitmap.
                return true;
            }
        }

        [Category("Bitmap")]
        public override int ImageHeight
        {
            get
            {
                return this.bitmap.Height;
            }
        }

        [Category("Bitmap")]
        public override int ImageWidth
        {
            get
            {
                return this.bitmap.Width;
            }
        }

        [Category("Bitmap")]
        public override Resolution Resolution
        {
            get
            {
                return this.bitmap.Resolution;
            }
            set
            {
                this.bitmap.Resolution = value;
                // Raised after the bitmap has been updated, with this metadata node given as the
                // source of the change.
                base.OnChanged(new MetadataNodeChangedEventArgs(this, true));
            }
        }
    }
}
