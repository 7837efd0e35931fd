/*
 * Presents an already loaded bitmap through the decoder interface, with no stream behind it, so
 * callers can read image info and page metadata from it. GetImageInfo and GetPageMetadata both
 * validate the page index first, while GetImage and IsValidFormat are not supported and throw. The
 * ownership flag is only stored and handed back by GetOwnership.
 */
namespace ColorConversion
{
    using System;
    using System.IO;
    using System.Threading;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.Decoders;
    using Vintasoft.Imaging.Metadata;

    internal sealed class BitmapImageDecoder : DecoderBase
    {
        private VintasoftBitmap bitmap;
        /// <summary>
        /// Stored as given; nothing in this class acts on it, and callers read it through
        /// GetOwnership.
        /// </summary>
        private bool hasOwnership;

        internal BitmapImageDecoder(VintasoftBitmap bitmap, bool hasOwnership) : base(null)
        {
            this.bitmap = bitmap;
            this.hasOwnership = hasOwnership;
        }

        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            throw new InvalidOperationException();
        }

        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            base.CheckPageIndexValue(pageIndex);
            // A null or disposed bitmap is reported as ObjectDisposedException rather than failing
            // later on a null reference.
            if ((this.bitmap == null) || this.bitmap.IsDisposed)
            {
                throw new ObjectDisposedException(StringTable.GetDisposedObjectName());
            }
            bool lockTaken = false;
            try
            {
                // Locking on the bitmap itself serialises reading its properties with any other
                // code that locks the same bitmap; lockTaken makes sure Exit runs only if Enter
                // succeeded.
                Monitor.Enter(this.bitmap, ref lockTaken);
                return new ImageInfo(this.bitmap);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this.bitmap);
                }
            }
        }

        internal bool GetOwnership()
        {
            return this.hasOwnership;
        }

        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            base.CheckPageIndexValue(pageIndex);
            // The metadata object reads straight from this live bitmap, so later changes to the
            // bitmap show through it.
            return new BitmapMetadata(this.bitmap);
        }

        public override bool IsValidFormat(Stream stream)
        {
            throw new InvalidOperationException();
        }

        public override string Name
        {
            get
            {
                return StringTable.GetBitmapDecoderName();
            }
        }
    }
}
