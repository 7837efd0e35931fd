using System;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Dib;
using Vintasoft.Imaging.ImageProcessing;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Bmp {
    /// <summary>
    /// Represents Windows bitmap (BMP) image file.
    /// </summary>
    public sealed class BmpFile : SinglePageImageFile<BmpPage> {

        /// <summary>
        /// Source of image file.
        /// </summary>
        ImageFileSource fileSource;

        /// <summary>
        /// The header of .bmp file.
        /// </summary>
        BmpFileHeader header;


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpFile" /> class using
        /// ixbevel image object.
        /// </summary>
        /// <param name="image">BMP single page image.</param>
        public BmpFile(VintasoftImage image)
            : this(image, new Vintasoft.Imaging.Codecs.Encoders.BmpEncoderSettings()) {
        }

        /// <param name="image">BMP single page image.</param>
        /// <param name="settings">BMP encoder settings.</param>
        public BmpFile(VintasoftImage image, Vintasoft.Imaging.Codecs.Encoders.BmpEncoderSettings settings) {
            // Settings are checked before any conversion work, so a missing argument fails without
            // allocating image copies.
            if (settings == null)
                throw new ArgumentNullException(StringTable.GetString(84520));

            header = new BmpFileHeader();

            ProcessingCommandBase command = null;

            // Formats with 16 bits per channel are converted to their 8-bit counterparts before
            // encoding; other formats pass through unchanged.
            switch (image.PixelFormat) {
                case PixelFormat.Bgr48:
                    command = new ChangePixelFormatToBgrCommand(PixelFormat.Bgr24);
                    break;

                case PixelFormat.Bgra64:
                    command = new ChangePixelFormatToBgrCommand(PixelFormat.Bgra32);
                    break;

                case PixelFormat.Gray16:
                    command = new ChangePixelFormatToGrayscaleCommand(PixelFormat.Gray8);
                    break;
            }

            // Execute returns a new image, so the caller's image is left as it was.
            if (command != null)
                image = command.Execute(image);

            // A new image has no backing file yet, so the page is held in an in-memory source
            // until it is saved.
            fileSource = new ImageFileSource(new MemoryStream());
            base.Page = new BmpPage(fileSource, image, settings.Compression);

            // Only the converted copy made here is disposed; the caller keeps ownership of the
            // image that was passed in.
            if (command != null)
                image.Dispose();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpFile" /> class using
        /// the specified stream.
        /// </summary>
        /// <param name="stream">Stream that represents image file.</param>
        /// <exception cref="System.ArgumentException">'System.IO.Stream' does not support seeking; 'System.IO.Stream' does not support reading</exception>
        /// <exception cref="BmpFileException">BMP file is not valid.</exception>
        public BmpFile(Stream stream)
            : base(stream) {
            // The caller's stream becomes the file source, so it must stay open for the life of
            // this BmpFile.
            fileSource = new ImageFileSource(stream);
            this.Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpFile" /> class using
        /// the specified file name. The image read-write access will be opened.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <exception cref="BmpFileException">BMP file is not valid.</exception>
        /// <exception cref="System.ArgumentNullException">'filename' is null</exception>
        /// <exception cref="System.ArgumentException">'filename' is empty.-or-'filename' contains one or more invalid characters.</exception>
        /// <exception cref="System.UnauthorizedAccessException">The caller does not have required permission.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Specified file does not exist.</exception>
        /// <exception cref="System.IO.IOException">File is already opened.</exception>
        /// <exception cref="System.Security.SecurityException">The caller does not have requested permission to specified file.</exception>
        /// <exception cref="System.NotSupportedException">'filename' refers to a non-file device such as "CON:", "COM1:", "LPT1:", etc.-or-'filename' refers to a file on an NTFS-formatted volume which is not a Windows NT 4.0, Windows NT 3.51 or earlier, or Windows 95 or Windows 98 file system.</exception>
        public BmpFile(string filename)
            : this(filename, FileMode.Open, FileAccess.ReadWrite) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpFile" /> class using
        /// the specified file name and read-only or read-write access to image.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <param name="readOnlyAccess">Indicates is file must be open with read-only access.</param>
        /// <exception cref="System.IO.FileNotFoundException">Specified file does not exist.</exception>
        /// <exception cref="System.IO.IOException">File is already opened.</exception>
        /// <exception cref="System.UnauthorizedAccessException">The caller does not have required permission.</exception>
        /// <exception cref="System.Security.SecurityException">The caller does not have requested permission to specified file.</exception>
        /// <exception cref="System.NotSupportedException">'filename' refers to a non-file device such as "CON:", "COM1:", "LPT1:", etc.-or-'filename' refers to a file on an NTFS-formatted volume which is not a Windows NT 4.0, Windows NT 3.51 or earlier, or Windows 95 or Windows 98 file system.</exception>
        /// <exception cref="System.ArgumentNullException">'filename' is null.</exception>
        /// <exception cref="System.ArgumentException">'filename' is empty.-or-'filename' contains one or more invalid characters.</exception>
        /// <exception cref="BmpFileException">BMP file is not valid.</exception>
        public BmpFile(string filename, bool readOnlyAccess)
            : this(filename, FileMode.Open, readOnlyAccess ? FileAccess.Read : FileAccess.ReadWrite) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpFile" /> class using
        /// the BMP file name and specified open-file mode.
        /// The read-only access will be opened.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <param name="mode">Specifies how the image file will be opened.</param>
        /// <exception cref="System.ArgumentNullException">'filename' is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">'mode' contains an invalid value.</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurred.</exception>
        /// <exception cref="BmpFileException">BMP file is not valid.</exception>
        public BmpFile(string filename, FileMode mode)
            : this(filename, mode, FileAccess.Read) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpFile" /> class using
        /// the BMP file name and specifieds open-file mode.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <param name="mode">Specifies how the image file will be opened.</param>
        /// <param name="access">Specifies how the image file can be accessed.</param>
        /// <exception cref="System.UnauthorizedAccessException">The caller does not have required permission.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Specified file does not exist.</exception>
        /// <exception cref="System.IO.IOException">File is already opened.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">'mode' contains an invalid value.</exception>
        /// <exception cref="System.Security.SecurityException">The caller does not have requested permission to specified file.</exception>
        /// <exception cref="System.NotSupportedException">'filename' refers to a non-file device such as "CON:", "COM1:", "LPT1:", etc.-or-'filename' refers to a file on an NTFS-formatted volume which is not a Windows NT 4.0, Windows NT 3.51 or earlier, or Windows 95 or Windows 98 file system.</exception>
        /// <exception cref="System.ArgumentNullException">'filename' is null.</exception>
        /// <exception cref="System.ArgumentException">'filename' is empty.-or-'filename' contains one or more invalid characters.</exception>
        /// <exception cref="BmpFileException">BMP file is not valid.</exception>
        public BmpFile(string filename, FileMode mode, FileAccess access)
            : base(filename, mode, access) {
            fileSource = new ImageFileSource(filename, mode, access);
            try {
                // If parsing fails the source opened here is released before the error is
                // rethrown, so the file is not left locked.
                this.Parse();
            } catch {
                fileSource.Dispose();
                throw;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the single page image that is contained in image file.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Page property of <see cref="T:Vintasoft.Imaging.Codecs.ImageFiles.Bmp.BmpFile"/> can not be set.</exception>
        public override BmpPage Page {
            get {
                return base.Page;
            }
            set {
                // The page is fixed at construction; replacing it would break the link between the
                // header offsets and the page data.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets file source.
        /// </summary>
        protected override ImageFileSource Source {
            get { return fileSource; }
        }

        internal BmpFileHeader GetHeader() {
            return header;
        }

        
        #endregion


        #region Methods

        #region PUBLIC

        /// <summary>
        /// Determines whether the specified stream is valid image file stream.
        /// </summary>
        /// <param name="stream">Stream with image file data.</param>
        /// <returns>True if image format of the file is BMP; otherwise - false.</returns>
        public static bool IsValidFormat(Stream stream) {
            // The stream position is restored after the check so callers can probe a stream and
            // then read it from the start.
            long position = stream.Position;
            bool result = BmpFileHeader.IsValidFormat(stream);
            stream.Position = position;

            return result;
        }
        
        /// <summary>
        /// Packs image to new file to reduce file size.
        /// </summary>
        /// <param name="stream">Stream that represents file in which
        /// the image will be packed.</param>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        /// <exception cref="System.NotImplementedException">Not supported in current BMP codec.</exception>
        public override void Pack(Stream stream, IProgressController progressController) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Packs image to new file to reduce file size.
        /// </summary>
        /// <param name="filename">File name in which
        /// the image will be packed.</param>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        /// <exception cref="System.NotImplementedException">Not supported in current BMP codec.</exception>
        public override void Pack(string filename, IProgressController progressController) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Parses the image file.
        /// </summary>
        protected override void Parse() {
            // The header must be read first; the page is located by the pixel data offset stored
            // in it.
            header = new BmpFileHeader(Source);
            base.Page = new BmpPage(Source, header.GetPixelDataOffset());
        }

        /// <summary>
        /// Save changes to the specified stream. For this operation stream should be readable and seekable.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        /// <exception cref="System.ArgumentNullException">stream is null.</exception>
        /// <exception cref="System.ArgumentException">Cannot write to a stream.</exception>
        /// <exception cref="System.ObjectDisposedException">stream is closed.</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurred.</exception>
        public override void Save(Stream stream, IProgressController progressController) {
            // The using block disposes this source when saving ends, whether it succeeds or fails.
            using (ImageFileSource source = new ImageFileSource(stream)) {
                SaveToSource(source, true, progressController);
            }
        }

        /// <summary>
        /// Saves image file under the specified filename.
        /// </summary>
        /// <param name="filename">The file name to save the image to.</param>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        /// <exception cref="System.UnauthorizedAccessException">The caller does not have required permission.</exception>
        /// <exception cref="System.Security.SecurityException">The caller does not have required permission.</exception>
        /// <exception cref="System.NotSupportedException">Encounted a non-file device in the file stream.</exception>
        /// <exception cref="System.ArgumentNullException">filename is null.</exception>
        /// <exception cref="System.ArgumentException">filename does not contain a valid file path.</exception>
        /// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
        public override void Save(string filename, IProgressController progressController) {
            using (ImageFileSource source = new ImageFileSource(
                filename, FileMode.Create, FileAccess.ReadWrite)) {
                SaveToSource(source, true, progressController);
            }
        }

        /// <summary>
        /// Saves the changes to the stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        /// <exception cref="System.ArgumentException">Specified access does not match image file access and 'System.IO.Stream' does not support one of the following actions:  reading operation, seeking operation or writing operation..</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurred.</exception>
        /// <exception cref="System.ArgumentNullException">'stream' is null.</exception>
        /// <exception cref="System.ObjectDisposedException">stream is closed.</exception>
        public override void SaveChanges(Stream stream, IProgressController progressController) {
            // SwitchToThisSource makes the file adopt the target after saving, so later edits and
            // saves go to the new stream.
            var source = new ImageFileSource(stream) { SwitchToThisSource = true };
            SaveToSource(source, true, progressController);
        }

        /// <summary>
        /// Saves the changes to the file.
        /// </summary>
        /// <param name="filename">File name.</param>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        /// <exception cref="System.IO.IOException">File is already opened.</exception>
        /// <exception cref="System.UnauthorizedAccessException">The caller does not have required permission.</exception>
        /// <exception cref="System.Security.SecurityException">The caller does not have requested permission to specified file.</exception>
        /// <exception cref="System.NotSupportedException">'filename' refers to a non-file device such as "CON:", "COM1:", "LPT1:", etc.-or-'filename' refers to a file on an NTFS-formatted volume which is not a Windows NT 4.0, Windows NT 3.51 or earlier, or Windows 95 or Windows 98 file system.</exception>
        /// <exception cref="System.ArgumentNullException">'filename' is null.</exception>
        /// <exception cref="System.ArgumentException">'filename' is empty.-or-'filename' contains one or more invalid characters.</exception>
        public override void SaveChanges(string filename, IProgressController progressController) {
            var source = new ImageFileSource(
                filename, FileMode.Create, FileAccess.ReadWrite) { SwitchToThisSource = true };
            try {
                SaveToSource(source, true, progressController);
            } catch {
                source.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Saves the changes to this file.
        /// </summary>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        public override void SaveChanges(
            IProgressController progressController) {
            // Saving in place needs a writable stream; a file opened read-only fails here before
            // anything is written.
            if (!Source.Stream.CanWrite)
                throw new BmpFileException(SegmentKind.StreamNotWritable);

            // Only the info header right after the file header is rewritten; pixel data and file
            // size stay as they are.
            Source.Position = header.Offset + header.Length;
            Page.GetInfoHeader().Save(Source);
        }

        /// <summary>
        /// BMP image file saving.
        /// </summary>
        /// <param name="source">Image file source.</param>
        /// <param name="dispose">If TRUE, stream/file will be closed after saving.</param>
        /// <param name="progressController">The object to control the progress of image file operation.</param>
        private void SaveToSource(ImageFileSource source, bool dispose, IProgressController progressController) {
            // It is not new image file, so save image file in over normal mode
            if (source.Stream == Source.Stream) {
                // Writing to the stream being read from would overwrite data still needed, so the
                // in-place path is taken instead.
                SaveChanges(progressController);
                return;
            }

            // A zero file size marks a header that was never filled in, as for an image built in
            // memory; its sizes and offsets are computed here.
            if (header.GetFileSize() == 0u) {
                // The file size is the file header plus all page bytes, with the page length
                // including its own info header.
                header.SetFileSize((uint)(header.Length + Page.Length));
                // Pixel data begins right after the file header and the info header.
                header.SetPixelDataOffset((uint)(header.Length + Page.GetInfoHeader().Length));
            }

            // The file header is written first because the page data follows it in the file.
            header.Save(source);

            // Save page
            Page.Save(source, progressController);

            // When switching, the old source is released and the new one is kept open as this
            // file's source instead of being disposed.
            if (dispose &&
                source.SwitchToThisSource) {
                if (Source != null)
                    Source.Dispose();
                fileSource   = source;
            } else if (dispose)
                source.Dispose();

            // The flag is cleared so a later save to this source is not treated as another switch.
            source.SwitchToThisSource = false;
        }

        #endregion

        #endregion

    }
}
