/*
 * Holds a single DIB page together with the ImageFileSource it reads from and writes to. It is
 * built either from an image, which becomes a page over a new in-memory source, or by parsing an
 * existing stream or file. Saving goes through SaveToAnotherStream: writing to the current stream
 * rewrites the page at its offset, while another target gets the page written there and is then
 * either adopted as the new source (SaveChanges with a target) or disposed (Save). The public Page
 * setter throws, so the page cannot be swapped from outside.
 */
namespace Vintasoft.Imaging.Codecs.ImageFiles.Dib
{
    using System;
    using System.IO;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
    using Vintasoft.Imaging.ImageProcessing;
    using Vintasoft.Imaging.Utils;

    public sealed class DibFile : SinglePageImageFile<DibPage>
    {
        /// <summary>
        /// The current backing source; a SaveChanges to another target replaces it and disposes the
        /// old one.
        /// </summary>
        private ImageFileSource source;

        public DibFile(VintasoftImage image) : this(image, true)
        {
        }

        public DibFile(VintasoftImage image, bool useRle)
        {
            ProcessingCommandBase commandBase = null;
            // Formats with 16 bits per channel are converted down first, Gray16 to Gray8, Bgr48 to
            // Bgr24 and Bgra64 to Bgra32; any other format is used as given.
            switch (image.PixelFormat)
            {
                case PixelFormat.Gray16:
                    commandBase = new ChangePixelFormatToGrayscaleCommand(PixelFormat.Gray8);
                    break;

                case PixelFormat.Bgr48:
                    commandBase = new ChangePixelFormatToBgrCommand(PixelFormat.Bgr24);
                    break;

                case PixelFormat.Bgra64:
                    commandBase = new ChangePixelFormatToBgrCommand(PixelFormat.Bgra32);
                    break;
            }
            if (commandBase != null)
            {
                image = commandBase.Execute(image);
            }
            // A new MemoryStream backs the source of a file built from an image.
            this.source = new ImageFileSource(new MemoryStream());
            base.Page = new DibPage(this.source, image, useRle);
            // Only the converted copy is disposed; the caller's image is left alone.
            if (commandBase != null)
            {
                image.Dispose();
            }
        }

        public DibFile(Stream stream) : base(stream)
        {
            this.source = new ImageFileSource(stream);
            this.Parse();
        }

        public DibFile(string filename) : this(filename, FileMode.Open, FileAccess.ReadWrite)
        {
        }

        public DibFile(string filename, bool readOnlyAccess) : this(filename, FileMode.Open, readOnlyAccess ? FileAccess.Read : FileAccess.ReadWrite)
        {
        }

        public DibFile(string filename, FileMode mode) : this(filename, mode, FileAccess.Read)
        {
        }

        public DibFile(string filename, FileMode mode, FileAccess access) : base(filename, mode, access)
        {
            this.source = new ImageFileSource(filename, mode, access);
            // If parsing fails, the source opened just above is disposed before the exception
            // propagates, so it is not left open.
            try
            {
                this.Parse();
            }
            catch
            {
                this.source.Dispose();
                throw;
            }
        }

        protected override void Parse()
        {
            base.Page = new DibPage(this.Source);
        }

        public override void Save(Stream stream, IProgressController progressController)
        {
            // The source has SwitchToThisSource false, so SaveToAnotherStream writes the page and
            // disposes it, and this file keeps its current source.
            using (ImageFileSource source = new ImageFileSource(stream))
            {
                this.SaveToAnotherStream(source, true, progressController);
            }
        }

        public override void Save(string filename, IProgressController progressController)
        {
            ImageFileSource source = new ImageFileSource(filename, FileMode.Create, FileAccess.ReadWrite);
            using (source)
            {
                this.SaveToAnotherStream(source, true, progressController);
            }
        }

        public override void SaveChanges(Stream stream, IProgressController progressController)
        {
            // SwitchToThisSource makes SaveToAnotherStream adopt this source and dispose the old
            // one, so later in-place saves go to this stream.
            ImageFileSource source = new ImageFileSource(stream) {
                SwitchToThisSource = true
            };
            this.SaveToAnotherStream(source, true, progressController);
        }

        public override void SaveChanges(string filename, IProgressController progressController)
        {
            ImageFileSource source = new ImageFileSource(filename, FileMode.Create, FileAccess.ReadWrite) {
                SwitchToThisSource = true
            };
            // The new source is disposed only on failure; on success it becomes this file's
            // source.
            try
            {
                this.SaveToAnotherStream(source, true, progressController);
            }
            catch
            {
                source.Dispose();
                throw;
            }
        }

        public override void SaveChanges(IProgressController progressController)
        {
            // An in-place save needs a writable stream and throws BmpFileException otherwise.
            if (!this.Source.Stream.CanWrite)
            {
                throw new BmpFileException(ColorConversion.SegmentKind.ReadOnlyStream);
            }
            // The page is rewritten at the offset it already has in the source.
            this.Source.Position = this.Page.Offset;
            this.Page.Save(this.Source);
        }

        private void SaveToAnotherStream(ImageFileSource source, bool disposeThisFile, IProgressController progressController)
        {
            // When the target wraps the same stream the save happens in place, and the passed
            // source is neither adopted nor disposed.
            if (source.Stream == this.Source.Stream)
            {
                this.SaveChanges(progressController);
            }
            else
            {
                this.Page.Save(source, progressController);
                if (disposeThisFile)
                {
                    if (source.SwitchToThisSource)
                    {
                        if (this.Source != null)
                        {
                            this.Source.Dispose();
                        }
                        this.source = source;
                    }
                    else
                    {
                        source.Dispose();
                    }
                }
                // Cleared after every save to another stream, whether the source was adopted or
                // disposed.
                source.SwitchToThisSource = false;
            }
        }

        public override DibPage Page
        {
            get
            {
                return base.Page;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        protected override ImageFileSource Source
        {
            get
            {
                return this.source;
            }
        }
    }
}
