using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Ico
{
    /// <summary>
    /// Represents an icon file, which can be read and written to file stream.
    /// </summary>
    public sealed class IconFile : ImageFile<IconPage, IconPageCollection>
    {

        #region Fields

        /// <summary>
        /// Storage for icon pages.
        /// </summary>
        private IconPageCollection pages;

        /// <summary>
        /// Stream which stores raw data of icon file.
        /// </summary>
        private ImageFileSource source;

        /// Icon type.
        private IconType iconType;
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFile"/> class.
        /// </summary>
        public IconFile()
            : this(IconType.Icon)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFile"/> class.
        /// </summary>
        /// <param name="iconType">Icon type.</param>
        public IconFile(IconType iconType)
            : base()
        {
            this.iconType = iconType;
            pages = new IconPageCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFile"/> class with
        /// the specified stream.
        /// </summary>
        /// <param name="stream">The stream to load icon file from.</param>
        /// <remarks>
        /// Instance allows to read from and write to the input stream.
        /// </remarks>
        public IconFile(Stream stream)
            : base(stream)
        {
            source = new ImageFileSource(stream);

            pages = new IconPageCollection();

            // A new, empty stream has no header to parse, so only existing data is parsed.
            if (!Source.IsNewFile)
                Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFile"/> class from 
        /// the specified file with read/write access and deny sharing.
        /// </summary>
        /// <param name="filename">The file to open for reading and writing.</param>
        public IconFile(string filename)
            : this(filename, FileMode.Open, FileAccess.ReadWrite)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFile"/> class 
        /// from the specified file.
        /// </summary>
        /// <param name="filename">The file to load image file from.</param>
        /// <param name="mode">One of the <see cref="FileMode"/> value that specifies whether a file is created if one does not exist, and determines whether the contents of existing files are retained or overwritten.</param>
        /// <param name="access">A bitwise combination of the <see cref="FileAccess"/> values that specifies whether a file is opened for reading, writing, or both.</param>
        public IconFile(string filename, FileMode mode, FileAccess access)
            : base(filename, mode, access)
        {
            source = new ImageFileSource(filename, mode, access);
            pages = new IconPageCollection();
            try
            {
                // A new, empty file has no header to parse, so only existing data is parsed.
                if (!Source.IsNewFile)
                    Parse();
            }
            catch
            {
                // The source is released if parsing fails, so a constructor that throws leaves no
                // file open.
                source.Dispose();
                throw;
            }
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value identifying the icon type.
        /// </summary>
        /// <value><see cref="IconType"/> value identifying the icon type.</value>
        public IconType Type
        {
            get
            {
                return iconType;
            }
            set
            {
                iconType = value;
            }
        }

        /// <summary>
        /// Gets the collection of icon pages.
        /// </summary>
        [Browsable(false)]
        public override IconPageCollection Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// Gets the file source.
        /// </summary>
        protected override ImageFileSource Source
        {
            get
            {
                return this.source;
            }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Saves changes for this icon file.
        /// </summary>
        /// <param name="progressController">
        /// <see cref="IProgressController"/> that controls
        /// the saving progress.
        /// </param>
        public override void SaveChanges(Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            if (source == null)
                throw new IconFileException(ColorConversion.ColorMode.IconFileIsNotOpened);

            if (!Source.Stream.CanWrite)
                throw new IconFileException(ColorConversion.ColorMode.IconFileIsNotWriteable);

            using (MemoryStream stream = new MemoryStream())
            {
                // The current source is kept, because the file is written to memory first and then
                // copied back over it.
                ImageFileSource sourceCopy = Source;
                using (ImageFileSource newSource = new ImageFileSource(stream))
                {
                    newSource.SwitchToThisSource = true;
                    // Writing goes to a memory stream so that page data read from the current
                    // source stays readable while the new file is produced.
                    Save(newSource, false);

                    // write source copy stream into current source stream
                    ColorConversion.Helpers.CopyStream(stream, sourceCopy.Stream);

                    for (int i = 0; i < Pages.Count; i++)
                    {
                        IconPage page = Pages[i];
                        // Pages are pointed at the rewritten source, so their data offsets match
                        // the new layout.
                        page.SetSource(sourceCopy);
                    }
                }
            }
        }

        /// <summary>
        /// Saves this icon file with the specified name
        /// and writes some info about saving progress in progress controller.
        /// </summary>
        /// <param name="filename">
        /// A string that contains the name of the file to save source file to.
        /// </param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the saving progress.</param>
        public override void SaveChanges(string filename, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            ImageFileSource newSource = new ImageFileSource(filename, FileMode.Create, FileAccess.ReadWrite);
            newSource.SwitchToThisSource = true;
            try
            {
                Save(newSource, true);
            }
            catch
            {
                newSource.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Saves this image file to the specified stream
        /// and writes some info about saving progress in progress controller.
        /// </summary>
        /// <param name="stream">The stream to save this image file.</param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the saving progress.</param>
        public override void SaveChanges(Stream stream, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            ImageFileSource newSource = new ImageFileSource(stream);
            newSource.SwitchToThisSource = true;
            Save(newSource, true);
        }

        /// <summary>
        /// Saves this image file to the specified file.
        /// </summary>
        /// <param name="filename">File to save image file to.</param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the saving progress.</param>
        public override void Save(string filename, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            using (ImageFileSource newSource = new ImageFileSource(filename, FileMode.Create, FileAccess.ReadWrite))
            {
                Save(newSource, true);
            }
        }

        /// <summary>
        /// Saves this image file to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save image file to.</param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the saving progress.</param>
        public override void Save(Stream stream, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            using (ImageFileSource newSource = new ImageFileSource(stream))
            {
                Save(newSource, true);
            }
        }

        /// <summary>
        /// Packs this icon file to the new file.
        /// </summary>
        /// <param name="filename">
        /// A string that contains the name of the file to save source file to.
        /// </param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the saving progress.</param>
        public override void Pack(string filename, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Packs this icon file to the stream.
        /// </summary>
        /// <param name="stream">The stream to save this image file.</param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the saving progress.</param>
        public override void Pack(System.IO.Stream stream, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Opens and parses icon file.
        /// </summary>
        protected override void Parse()
        {
            // skip reserved field
            Source.Position += 2;

            // read icon type
            iconType = (IconType)Source.ReadInt16();
            // read icon page count
            short pagesCount = Source.ReadInt16();
            // A file must list at least one page; zero or negative counts are rejected.
            if (pagesCount <= 0)
                throw new IconFileException(ColorConversion.ColorMode.PageCountLessOrEqualZero);

            // create pages
            for (int i = 0; i < pagesCount; i++)
            {
                // Each directory entry is read at the current stream position, so the entries are
                // consumed one after another.
                ColorConversion.IconDirectoryEntry iconInfo = new ColorConversion.IconDirectoryEntry(Source, Source.Position);
                IconPage newPage = new IconPage(Source, iconInfo, iconType);
                pages.AppendPage(newPage);
            }
        }

        /// <summary>
        /// Saves this icon file to the specified stream.
        /// </summary>
        /// <param name="source">File source.</param>   
        /// <param name="closeWhenSave">Indicating that file source must be closed when save operation will be completed.</param>
        private void Save(ImageFileSource source, Boolean closeWhenSave)
        {
            // A file with no pages is rejected, so an empty file is never written.
            if (pages.Count == 0)
                throw new IconFileException(ColorConversion.ColorMode.PageCountEqualZero);

            // The reserved header field is always written as zero.
            source.WriteInt16(0);
            // write icon file type
            source.WriteInt16((short)iconType);
            // write icon page count
            int pagesCount = pages.Count;
            source.WriteInt16((short)pagesCount);

            // position for first icon page
            int firstPosition = 6 + pagesCount * 16;
            for (int i = 0; i < pagesCount; i++)
            {
                ColorConversion.IconDirectoryEntry info;
                IconPage page = pages[i];
                int pageDataLength = page.GetDataLength();
                // Icon entries store 0 and the bit depth in the two fields that cursor entries use
                // for the hotspot X and Y.
                if (iconType == IconType.Icon)
                    info = new ColorConversion.IconDirectoryEntry(page.Width, page.Height, this.GetColorCount(page), 0, page.BitsPerPixel, pageDataLength, firstPosition);
                else
                    info = new ColorConversion.IconDirectoryEntry(page.Width, page.Height, this.GetColorCount(page), page.HotspotX, page.HotspotY, pageDataLength, firstPosition);
                info.Save(source);
                // Each entry's offset is the previous offset plus the previous page's data length,
                // so page data must be written in this same order.
                firstPosition += pageDataLength;
            }

            for (int i = 0; i < pagesCount; i++)
            {
                IconPage page = pages[i];
                page.Save(source);
            }

            if (closeWhenSave)
            {
                // When the new source is marked to be switched to, it replaces the old source
                // instead of being closed.
                if (source.SwitchToThisSource)
                {
                    if (this.source != null)
                        this.source.Dispose();
                    this.source = source;
                }
                else
                {
                    source.Dispose();
                }
            }

            // The switch flag is reset after every save, so a later save does not switch sources
            // again by accident.
            source.SwitchToThisSource = false;
        }

        /// <summary>
        /// Gets the count of icon file colors.
        /// </summary>
        /// <param name="page">Icon page.</param>
        /// <returns>Count of icon colors.</returns>
        private int GetColorCount(IconPage page)
        {
            // The color count is the palette size for 1, 4 and 8 bits per pixel; any other depth
            // gives 0.
            switch (page.BitsPerPixel)
            {
                case 1:
                    return 2;
                case 4:
                    return 16;
                case 8:
                    return 256;
                default:
                    return 0;
            }
        }
        #endregion

    }
}
