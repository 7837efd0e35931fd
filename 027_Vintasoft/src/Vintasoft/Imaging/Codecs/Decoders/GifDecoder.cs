/*
 * Decodes GIF pages from a stream by opening a GifFile through StreamRegistry in the constructor
 * and releasing it in Close, so each instance has to be closed to give the file back. Page images,
 * image info and the page count all read from that one GifFile, and image and info reads lock on
 * it so concurrent calls on the same file do not interleave. Decoded images pass through the base
 * class color correction before they are returned. The parameterless constructor leaves no file,
 * and PageCount then throws InvalidOperationException.
 */
namespace Vintasoft.Imaging.Codecs.Decoders
{
    using System;
    using System.IO;
    using System.Threading;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.ImageFiles.Gif;
    using Vintasoft.Imaging.Metadata;

    public sealed class GifDecoder : DecoderBase
    {
        private GifFile file;

        public GifDecoder()
        {
        }

        public GifDecoder(Stream stream) : base(stream)
        {
            this.file = ColorConversion.StreamRegistry.OpenGifFile(stream);
        }

        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            base.CheckPageIndexValue(pageIndex);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this.file, ref lockTaken);
                // progressDelegate is forwarded so the page decode can report progress; color
                // correction follows inside the same lock.
                VintasoftImage image = this.file.Pages[pageIndex].GetImage(progressDelegate);
                base.PerformColorCorrection(pageIndex, image, decodingSettings);
                return image;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this.file);
                }
            }
        }

        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            ImageInfo info;
            // The range is checked here against the page list directly instead of through
            // CheckPageIndexValue; a file of 3 pages accepts indices 0 to 2.
            if ((pageIndex < 0) || (pageIndex >= this.file.Pages.Count))
            {
                throw new ArgumentOutOfRangeException(ColorConversion.StringTable.GetPageIndexArgumentName());
            }
            if (renderingSettings == null)
            {
                throw new ArgumentNullException(ColorConversion.StringTable.GetRenderingSettingsArgumentName());
            }
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this.file, ref lockTaken);
                GifPage page = this.file.Pages[pageIndex];
                // Only 8-bit pages carry their own palette into the info; any other bit depth gets
                // a default-constructed Palette.
                Palette palette = (page.BitsPerPixel == 8) ? page.Palette : new Palette();
                info = new ImageInfo(page.Width, page.Height, page.BitsPerPixel, palette, page.Resolution);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this.file);
                }
            }
            return info;
        }

        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            base.CheckPageIndexValue(pageIndex);
            // Unlike GetImage and GetImageInfo, this reads the page without taking the file lock.
            GifPage page = this.file.Pages[pageIndex];
            return new GifPageMetadata(page);
        }

        public override bool IsValidFormat(Stream stream)
        {
            return GifFile.IsValidFormat(stream);
        }

        public override void Close()
        {
            if (this.file != null)
            {
                // Hands the file back to the registry and clears the field, so a second Close
                // skips the release and PageCount afterwards throws.
                ColorConversion.StreamRegistry.ReleaseGifFile(this.file);
                this.file = null;
            }
            base.Close();
        }

        public override string Name
        {
            get
            {
                return ColorConversion.GifCodec.GifCodecName;
            }
        }

        public override int PageCount
        {
            get
            {
                if (this.file == null)
                {
                    throw new InvalidOperationException();
                }
                return this.file.Pages.Count;
            }
        }
    }
}
