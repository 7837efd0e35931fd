using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.ComponentModel;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Utils;
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// Encapsulates GIF file.
    /// </summary>
    public sealed class GifFile : ImageFile<GifPage, GifPageCollection>
    {

        #region Fields

        GifHeaderBlock _signature;
        GifBlock[] _blocks;
        ApplicationExtension _applicationExtensionBlock;
        ImageDescriptorBlock _logicalScreenDescription;
        GifPageCollection _pages;
        bool _cachePageImages = true;
        CreatePageMethod _createPageMethod = CreatePageMethod.UseGlobalOrLocalPalette;
        PageAlignMode _pageAlign;
        Color _preparingImageBackgroundColor = Color.Transparent;

        ImageFileSource _source;

        Dictionary<GifPage, VintasoftImage> _cachedImages = new Dictionary<GifPage, VintasoftImage>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="image">Image.</param>
        public GifFile(VintasoftImage image)
            : this(image.Width, image.Height)
        {
            // The screen already has the image's size, so the added page fills the whole logical
            // screen.
            this.Pages.Add(image);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="width">The screen width.</param>
        /// <param name="height">The screen height.</param>
        public GifFile(int width, int height)
            : this(new MemoryStream(), width, height)
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="stream">Stream that contains GIF image.</param>
        public GifFile(Stream stream)
            : base(stream)
        {
            // The source has to exist before Parse runs, because Parse reads every block through
            // the Source property.
            _source = new ImageFileSource(stream);

            Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="stream">Stream that contains GIF image.</param>
        /// <param name="width">The screen width.</param>
        /// <param name="height">The screen height.</param>
        public GifFile(Stream stream, int width, int height)
            : base(stream)
        {
            // The logical screen stores width and height as 16-bit values, so anything outside
            // 0..65535 is rejected before the casts to ushort below.
            if (width < 0 || width > 65535)
                throw new ArgumentOutOfRangeException("width");
            if (height < 0 || height > 65535)
                throw new ArgumentOutOfRangeException("height");

            _source = new ImageFileSource(stream);

            // create GIF signature block
            _signature = new GifHeaderBlock(GifFileVersion.Version89a);
            // create block that encapsulates logical screen desctiption
            _logicalScreenDescription = new ImageDescriptorBlock((ushort)width, (ushort)height);

            _pages = new GifPageCollection(this, _logicalScreenDescription, new List<GifPage>());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        public GifFile(string filename)
            : this(filename, FileMode.Open, FileAccess.ReadWrite)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <param name="readOnlyAccess">If <b>true</b>, file is opened with read-only access; otherwise, file is opened with read/write access.</param>
        public GifFile(string filename, bool readOnlyAccess)
            : this(filename, FileMode.Open, readOnlyAccess ? FileAccess.Read : FileAccess.ReadWrite)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <param name="mode">Specifies how the file should be opened.</param>
        public GifFile(string filename, FileMode mode)
            : this(filename, mode, FileAccess.Read)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <param name="mode">Specifies how the file should be opened.</param>
        /// <param name="access">Specifies how the file can be accessed.</param>
        public GifFile(string filename, FileMode mode, FileAccess access)
            : base(filename, mode, access)
        {
            // If parsing fails, the file handle opened here is released before the exception is
            // rethrown, so a failed constructor does not leave the file locked.
            _source = new ImageFileSource(filename, mode, access);
            try
            {
                Parse();
            }
            catch
            {
                _source.Dispose();
                throw;
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the length of GIF file, in bytes.
        /// </summary>
        public int Length
        {
            // The total is the signature, the logical screen block, the optional loop-count block,
            // every page's blocks and one trailer byte. It is summed as a long and then cast to
            // int, so files larger than int.MaxValue bytes wrap around.
            get
            {
                long length = 0;
                length += _signature.Length;
                length += _logicalScreenDescription.Length;
                if (_applicationExtensionBlock != null)
                    length += _applicationExtensionBlock.Length;
                for (int i = 0; i < _pages.Count; i++)
                    length += _pages[i].Length;
                // trailer
                length += 1;
                return (int)length;
            }
        }

        /// <summary>
        /// Gets the collection of pages of this image file.
        /// </summary>
        [Browsable(false)]
        public override GifPageCollection Pages
        {
            get
            {
                return _pages;
            }
        }

        /// <summary>
        /// Gets version of GIF.
        /// </summary>
        public GifFileVersion Version
        {
            get
            {
                return _signature.Version;
            }
        }

        /// <summary>
        /// Gets the width of the Logical Screen, in pixels.
        /// </summary>
        public int LogicalScreenWidth
        {
            get
            {
                return _logicalScreenDescription.Width;
            }
        }

        /// <summary>
        /// Gets the height of the Logical Screen, in pixels.
        /// </summary>
        public int LogicalScreenHeight
        {
            get
            {
                return _logicalScreenDescription.Height;
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether GifFile caches page images.
        /// </summary>
        [DefaultValue(true)]
        public bool CachePageImages
        {
            get
            {
                return _cachePageImages;
            }
            set
            {
                // Turning caching off disposes every cached page image right away, because later
                // calls to SetPageImage store nothing.
                _cachePageImages = value;
                if (!value)
                    ClearPageImages();
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether GifFile will play animation infinitely. Default is false.
        /// <para><b>True</b> - animation will be played infinitely.</para>
        /// <para><b>False</b> - animation will be played <see cref="NumberOfAnimationCycles"/> times.</para>
        /// </summary>
        [DefaultValue(false)]
        public bool InfiniteAnimation
        {
            // Infinite looping means a loop-count block is present with a count of zero. Without
            // that block the count also reads as zero, so the block's presence is what tells the
            // two cases apart.
            get
            {
                return HasAnimationExtension() && NumberOfAnimationCycles == 0;
            }
            set
            {
                // Setting true creates the loop-count block if it is missing and forces the count
                // to zero. Setting false removes the block, which also discards any finite count.
                if (value)
                {
                    SetInfiniteAnimation(true);
                    NumberOfAnimationCycles = 0;
                }
                else
                {
                    SetInfiniteAnimation(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets number of time animation will be repeated.
        /// <para><b>0</b> - animation will be played infinitely.</para>
        /// </summary>
        [DefaultValue(0)]
        public int NumberOfAnimationCycles
        {
            get
            {
                if (HasAnimationExtension())
                    return _applicationExtensionBlock.NumberOfIterations;
                return 0;
            }
            set
            {
                // The loop count is written as a 16-bit field, so values outside 0..65535 are
                // rejected.
                if (value < 0 || value > UInt16.MaxValue)
                    throw new ArgumentOutOfRangeException();

                // Setting any count creates the loop-count block when it is missing, so even a
                // value of 0 turns on infinite animation.
                if (!HasAnimationExtension())
                    _applicationExtensionBlock = ApplicationExtension.Create();

                _applicationExtensionBlock.LoopCount = (ushort)value;
            }
        }

        /// <summary>
        /// Gets or sets which palettes (global or local) will be used to create page, when image is added into collection of pages.
        /// </summary>
        [DefaultValue(CreatePageMethod.UseGlobalOrLocalPalette)]
        public CreatePageMethod CreatePageFromImageMethod
        {
            get
            {
                return _createPageMethod;
            }
            set
            {
                _createPageMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the align of new GifPage.
        /// </summary>
        [DefaultValue(PageAlignMode.Center)]
        public PageAlignMode NewPageAlign
        {
            get
            {
                return _pageAlign;
            }
            set
            {
                _pageAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the palette of Logical Screen.
        /// </summary>
        [Browsable(false)]
        public Palette LogicalScreenPalette
        {
            get
            {
                return _logicalScreenDescription.Palette;
            }
            set
            {
                // Pages without a local palette draw with this palette, so the cached images of
                // those pages and of the later pages that build on them become stale.
                _logicalScreenDescription.Palette = value;
                for (int i = 0; i < _pages.Count; i++)
                {
                    if (!_pages[i].HasLocalPalette)
                        ClearPageImagesFrom(_pages[i]);
                }
            }
        }

        /// <summary>
        /// Gets the source of data of this image file.
        /// </summary>
        protected override ImageFileSource Source
        {
            get
            {
                return _source;
            }
        }

        #endregion



        #region Methods

        #region Internal

        /// <summary>
        /// Returns value indicating presence of global Application Extension block.
        /// </summary>
        internal bool HasAnimationExtension()
        {
            return _applicationExtensionBlock != null;
        }

        /// <summary>
        /// Creates API block.
        /// </summary>
        /// <param name="create">If <b>true</b> - creates API block if API block is not exist;
        ///                      If <b>false</b> - removes API block if API block is exist.</param>
        internal void SetInfiniteAnimation(bool create)
        {
            // Nothing changes when the requested state already matches. Creating the block goes
            // through NumberOfAnimationCycles, which builds it with a count of zero.
            if (create != HasAnimationExtension())
                if (create)
                {
                    // create API block
                    this.NumberOfAnimationCycles = 0;
                }
                else
                {
                    _applicationExtensionBlock = null;
                }
        }

        /// <summary>
        /// Gets the preparing image background color.
        /// </summary>
        internal Color GetBackgroundColor()
        {
            return _preparingImageBackgroundColor;
        }

        /// <summary>
        /// Sets the preparing image background color.
        /// </summary>
        /// <param name="color">The color of preparing image background.</param>
        internal void SetBackgroundColor(Color color)
        {
            // Cached images are composed over this color, so changing it clears the whole cache.
            // Setting the same color again keeps the cache.
            if (_preparingImageBackgroundColor != color)
            {
                _preparingImageBackgroundColor = color;
                ClearPageImages();
            }
        }

        /// <summary>
        /// Sets the width and height of an image.
        /// </summary>
        /// <param name="width">The width, in pixels.</param>
        /// <param name="height">The height, in pixels.</param>
        /// <remarks>
        /// The width or height of image is changed when: 
        /// image is decoded and current width or height was zero, 
        /// first frame is added in multiframe GIF image and this first 
        /// frame is greater than current width or height.
        /// </remarks>
        internal void SetLogicalScreenSize(ushort width, ushort height)
        {
            // No range check is needed here, because the ushort parameters already hold the
            // screen's 16-bit limit.
            _logicalScreenDescription.Width = width;
            _logicalScreenDescription.Height = height;
        }


        /// <summary>
        /// Gets the image of specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        internal VintasoftImage GetPageImage(GifPage page)
        {
            // Returns null when the page has no cached image.
            VintasoftImage image;
            _cachedImages.TryGetValue(page, out image);
            return image;
        }

        /// <summary>
        /// Sets the image of specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="image">Image.</param>
        /// <param name="keepImage">If <b>true</b> - keep this image instance;
        /// otherwise, clones this image instance and stores cloned image.</param>
        internal void SetPageImage(GifPage page, VintasoftImage image, bool keepImage)
        {
            // When caching is off the image is not stored, and it is not cloned either.
            if (CachePageImages)
            {
                // Unless the caller hands over ownership, a copy is stored, so the caller may
                // dispose its own image without affecting the cache.
                if (!keepImage)
                    image = (VintasoftImage)image.Clone();

                // An image already cached for this page is disposed before it is replaced, because
                // the cache owns the images it holds.
                VintasoftImage currentImage = GetPageImage(page);
                if (currentImage != null)
                {
                    currentImage.Dispose();
                    _cachedImages[page] = image;
                }
                else
                {
                    _cachedImages.Add(page, image);
                }
            }
        }

        /// <summary>
        /// Clears a cache of page images contained specified page image.
        /// </summary>
        /// <param name="page">The cached page that contains page image.</param>
        internal void RemovePageImage(GifPage page)
        {
            // The entry is removed before the image is disposed, so no disposed image is ever left
            // reachable through the cache.
            if (_cachedImages.ContainsKey(page))
            {
                VintasoftImage currentImage = _cachedImages[page];
                _cachedImages.Remove(page);
                currentImage.Dispose();
            }
        }

        /// <summary>
        /// Clears the cache of page images that are dependent of specified page image.
        /// </summary>
        /// <param name="page">The page image that is changed.</param>
        internal void ClearPageImagesFrom(GifPage page)
        {
            // A page that is not in this collection is ignored.
            int pageIndex = _pages.IndexOf(page);
            if (pageIndex >= 0)
            {
                RemovePageImage(page);

                // Later pages are composed on top of earlier ones, so their cached images are
                // dropped too. The walk stops at the first page that does not depend on previous
                // pages, because pages from there on are unaffected.
                for (int i = pageIndex + 1; i < _pages.Count; i++)
                {
                    if (!_pages[i].IsImageDependOnPreviousPages)
                        return;
                    RemovePageImage(_pages[i]);
                }
            }
        }

        /// <summary>
        /// Clears the image cache of page images.
        /// </summary>
        internal void ClearPageImages()
        {
            // The images are copied out and the dictionary is cleared before anything is disposed,
            // so the cache never hands out a disposed image, even if Dispose throws partway
            // through.
            if (_cachedImages.Count > 0)
            {
                VintasoftImage[] cachedImages = new VintasoftImage[_cachedImages.Count];
                _cachedImages.Values.CopyTo(cachedImages, 0);
                _cachedImages.Clear();
                for (int i = 0; i < cachedImages.Length; i++)
                {
                    cachedImages[i].Dispose();
                }
            }
        }

        #endregion


        /// <summary>
        /// Returns value indicating is specified stream contains GIF image.
        /// </summary>
        /// <param name="stream">Stream that contains image file.</param>
        public static bool IsValidFormat(Stream stream)
        {
            // get position of stream
            long position = stream.Position;
            // check signature
            bool result = GifHeaderBlock.HasSignature(stream);
            // restore position of stream
            stream.Position = position;

            // The stream position is restored, so callers can go on and read the stream from where
            // they were.
            return result;
        }


        /// <summary>
        /// Saves GIF file into stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void Save(Stream stream, IProgressController progressController)
        {
            // The destination source is disposed once the save finishes, and this file keeps its
            // current source.
            using (ImageFileSource source = new ImageFileSource(stream))
            {
                Save(source, true, progressController);
            }
        }

        /// <summary>
        /// Saves GIF file into file.
        /// </summary>
        /// <param name="filename">The name of file.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void Save(string filename, IProgressController progressController)
        {
            using (ImageFileSource source = new ImageFileSource(filename, FileMode.Create, FileAccess.ReadWrite))
            {
                Save(source, true, progressController);
            }
        }

        /// <summary>
        /// Saves the changed pages of image file into stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void SaveChanges(Stream stream, IProgressController progressController)
        {
            // SwitchToThisSource makes the save adopt the new source as this file's source, so the
            // source is not disposed here.
            ImageFileSource source = new ImageFileSource(stream);
            source.SwitchToThisSource = true;
            Save(source, true, progressController);
        }

        /// <summary>
        /// Saves the changed pages of image file into file.
        /// </summary>
        /// <param name="filename">The name of file.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void SaveChanges(string filename, IProgressController progressController)
        {
            ImageFileSource source = new ImageFileSource(filename, FileMode.Create, FileAccess.ReadWrite);
            source.SwitchToThisSource = true;
            try
            {
                Save(source, true, progressController);
            }
            catch
            {
                source.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Saves the changed pages of image file.
        /// </summary>
        /// <param name="progressController">The progress controller.</param>
        /// <exception cref="GifFileException">Seek failed, or unable to set length of file, 
        /// or unable to access data source, or unable to write data.</exception>
        public override void SaveChanges(IProgressController progressController)
        {
            // The content is rewritten in place, so the current stream has to be writable.
            if (!Source.Stream.CanWrite)
                throw new GifFileException(ErrorCode.CanNotWriteToStream);

            string tempFileName = null;
            Stream tempStream;
            // if file is less then 1024 K
            if (this.Length < 1024 * 1024)
            {
                tempStream = new MemoryStream();
            }
            else
            {
                tempFileName = Path.GetTempFileName();
                tempStream = File.Open(tempFileName, FileMode.Create, FileAccess.ReadWrite);
            }

            // back reference to source of this file
            ImageFileSource source = this.Source;

            // The save is written to a temporary copy first, because blocks still read their data
            // from the current source while they are being saved, and writing straight into that
            // source would overwrite data not yet read.
            ImageFileSource tempSource = new ImageFileSource(tempStream);
            // With SwitchToThisSource set, the save has this file adopt tempSource as its source.
            // The local variable source still holds the original source, and the blocks are then
            // rebound to it after the copy.
            tempSource.SwitchToThisSource = true;
            // save changes into temp file
            Save(tempSource, false, progressController);
            // copy content of temp file into image file
            Helpers.CopyStream(tempStream, source.Stream);
            // reinitialize arrays of blocks, that contain image description
            _blocks = GetBlocks();
            // signature must be rebuilded, because it can change version of file
            _signature.CreateBlock(source);
            // logical screen must be rebuilded, because it can contain new screen width and height
            _logicalScreenDescription.CreateBlock(source);
            // blocks must be rebuilded, becuase they can contain changed data
            for (int i = 0; i < _blocks.Length; i++)
            {
                // Each block is re-pointed at the rewritten source, so later reads find its data
                // at the new offsets.
                _blocks[i].CreateBlock(source);
            }
            // close temp file
            tempSource.Dispose();
            // dispose temp stream
            tempStream.Dispose();
            // if we are working with temp file
            if (tempFileName != null)
                // remove temp file
                File.Delete(tempFileName);
        }

        
        /// <summary>
        /// Optimizes GIF file and saves it.
        /// </summary>
        public void Pack()
        {
            // optimize pages of GIF file
            _pages.Optimize((EventHandler<ProgressEventArgs>)null);
            // save GIF file
            SaveChanges((EventHandler<ProgressEventArgs>)null);
        }

        /// <summary>
        /// Optimizes GIF file and saves it using the specified progress controller.
        /// </summary>
        /// <param name="progressController">The progress controller.</param>
        public void Pack(IProgressController progressController)
        {
            // if progress controller is not null
            IProgressController packProgressController = null;
            // The parent controller is split into two stages, optimizing and saving, and each
            // stage gets its own sub-controller.
            IProgressController saveProgressController = null;
            // Without a controller, both steps run and cannot be cancelled.
            if (progressController != null)
            {
                // create progress controller for packing
                packProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, this);
                // create progress controller for saving
                saveProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, this);

                // start progress
                progressController.Start(2);
            }

            // if packing must be stopped
            if (progressController != null && !progressController.NextStage(this, true))
                return;
            // optimize pages of GIF file
            _pages.Optimize(packProgressController);

            // if saving must be stopped
            if (progressController != null && !progressController.NextStage(this, true))
                return;
            // save GIF file
            SaveChanges(saveProgressController);

            // if progress controller is not null
            if (progressController != null)
                // finish progress
                progressController.Finish(this);
        }

        /// <summary>
        /// Optimizes GIF file and saves it into stream using the specified progress controller.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void Pack(Stream stream, IProgressController progressController)
        {
            // if progress controller is not null
            IProgressController packProgressController = null;
            // The stages work the same way as in Pack(IProgressController). Here the result goes
            // to the given stream, which then becomes this file's source.
            IProgressController saveProgressController = null;
            if (progressController != null)
            {
                // create progress controller for packing
                packProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, this);
                // create progress controller for saving
                saveProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, this);

                // start progress
                progressController.Start(2);
            }

            // if packing must be stopped
            if (progressController != null && !progressController.NextStage(this, true))
                return;
            // optimize pages of GIF file
            _pages.Optimize(packProgressController);

            // if saving must be stopped
            if (progressController != null && !progressController.NextStage(this, true))
                return;
            // save GIF file
            SaveChanges(stream, saveProgressController);

            // if progress controller is not null
            if (progressController != null)
                // finish progress
                progressController.Finish(this);
        }

        /// <summary>
        /// Optimizes GIF file and saves it using the specified file name and progress controller.
        /// </summary>
        /// <param name="filename">The name of file.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void Pack(string filename, IProgressController progressController)
        {
            // if progress controller is not null
            IProgressController packProgressController = null;
            // The stages work the same way as in Pack(IProgressController). Here the result goes
            // to the named file, which then becomes this file's source.
            IProgressController saveProgressController = null;
            if (progressController != null)
            {
                // create progress controller for packing
                packProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, this);
                // create progress controller for saving
                saveProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, this);

                // start progress
                progressController.Start(2);
            }

            // if packing must be stopped
            if (progressController != null && !progressController.NextStage(this, true))
                return;
            // optimize pages of GIF file
            _pages.Optimize(packProgressController);

            // if saving must be stopped
            if (progressController != null && !progressController.NextStage(this, true))
                return;
            // save GIF file
            SaveChanges(filename, saveProgressController);

            // if progress controller is not null
            if (progressController != null)
                // finish progress
                progressController.Finish(this);
        }



        /// <summary>
        /// Parse blocks of GIF image.
        /// </summary>
        /// <exception cref="GifFileException">Could not read bytes from stream, 
        /// or bytes contain unknown signature, 
        /// or can not read bytes from stream, 
        /// or wrong block identifier,
        /// or unknown extension identifier,
        /// or could not read block size,
        /// or wrong block size,
        /// or wrong logical screen width or height,
        /// or could not read bytes from stream,
        /// or wrong LZW minimum code size,
        /// or wrong premature end of GIF image,
        /// or null reference,
        /// or could not read byte from stream,
        /// or could not read 2 bytes from stream.</exception>
        protected override void Parse()
        {
            // The order is fixed by the format: the header, then the logical screen descriptor,
            // then the sequence of blocks.
            _signature = new GifHeaderBlock(Source);
            _logicalScreenDescription = new ImageDescriptorBlock(Source);

            _blocks = GifBlockReader.ReadBlocks(Source);

            List<GifPage> pages = new List<GifPage>();
            
            // The extensions seen since the last image descriptor are held here and attached to
            // the next page, then reset, so they never carry over to a later image.
            CommentExtension graphicControlExtension = null;
            GraphicControlExtension graphicRenderingBlock = null;
            for (int i = 0; i < _blocks.Length; i++)
            {
                GifBlock block = _blocks[i];

                // if block is application extension block
                if (block is ApplicationExtension)
                {
                    // if this is the Netscape\Mosaic application extension block
                    if (((ApplicationExtension)block).IsLoopCountBlock())
                        // application extension block
                        _applicationExtensionBlock = (ApplicationExtension)block;
                }
                else if (block is CommentExtension)
                {
                    graphicControlExtension = (CommentExtension)block;
                }
                else if (block is GraphicControlExtension)
                {
                    graphicRenderingBlock = (GraphicControlExtension)block;
                }
                // if block is descriptor of image
                else if (block is ImageDescriptor)
                {
                    // create page
                    pages.Add(new GifPage(this, _logicalScreenDescription, Source, graphicControlExtension, graphicRenderingBlock, (ImageDescriptor)block));
                    // reset graphic control extension
                    graphicControlExtension = null;
                    // reset graphic rendering block
                    graphicRenderingBlock = null;
                }
                else if (block is PlainTextExtension)
                {
                    throw new GifFileException(ErrorCode.InvalidTrailer);
                }
            }
            // Extensions that appear after the last image descriptor belong to no page and are
            // dropped.
            _pages = new GifPageCollection(this, _logicalScreenDescription, pages);
        }

        /// <summary>
        /// Releases unmanaged and managed resources used by this <see cref="GifFile"/> class.
        /// </summary>
        /// <param name="disposing">If <b>true</b> - disposes all resources;
        /// otherwise, disposes only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Cached images are disposed first, while the pages still exist. The pages are then
            // cleared before the base class releases the source.
            ClearPageImages();

            _blocks = null;
            _signature = null;
            _logicalScreenDescription = null;
            _applicationExtensionBlock = null;
            if(_pages != null)
            {
                _pages.ClearPages();
                _pages = null;
            }

            base.Dispose(disposing);

            // The field is cleared only after the base class has run, because the base class
            // disposes the source through the Source property.
            _source = null;
        }


        /// <summary>
        /// Saves GIF file into source.
        /// </summary>
        /// <param name="source">Destination image file source.</param>
        /// <param name="closeDestinationStream">If <b>True</b> - dispose destination stream.</param>
        /// <param name="progressController">The progress controller.</param>
        void Save(ImageFileSource source, bool closeDestinationStream, IProgressController progressController)
        {
            // A GIF needs at least one image, so an empty file cannot be saved.
            if(_pages.Count == 0)
                throw new GifFileException(ErrorCode.PageCountMustBeMoreThanZero);

            // if the same stream
            if (source.Stream == this.Source.Stream)
            {
                SaveChanges(progressController);
                return;
            }

            // get all blocks of GIF image
            _blocks = GetBlocks();
            
            bool processed = false;
            if (progressController != null)
            {
                // start progress
                progressController.Start(1);
                // begin new stage
                if (!progressController.NextStage(this, true))
                    processed = true;
                progressController.StartSteps(_blocks.Length);
            }
            // get correct GIF file version
            GifFileVersion version = GetFileVersion();
            // if suggested and cureent versions are different
            if (version != _signature.Version)
                // recreate signature
                _signature = new GifHeaderBlock(version);

            // if process was not stopped
            if (!processed)
            {
                // save signature
                _signature.Save(source);
                // save logical screen description
                _logicalScreenDescription.Save(source);
                // save all blocks
                for (int i = 0; i < _blocks.Length; i++)
                {
                    // Cancelling between blocks still writes the trailer, so the output ends with
                    // the trailer byte even though blocks are missing.
                    _blocks[i].Save(source);
                    // if progress must be stopped
                    if (progressController != null && !progressController.NextStep(this, true))
                    {
                        processed = true;
                        break;
                    }
                }
                // write end of file
                source.WriteByte(0x3B);
            }

            // With SwitchToThisSource set, the file disposes its old source and adopts the
            // destination. Otherwise the destination is disposed. With closeDestinationStream
            // false the caller keeps ownership.
            if (closeDestinationStream)
            {
                if (source.SwitchToThisSource)
                {
                    // free resources
                    if (this.Source != null)
                        this.Source.Dispose();
                    // switch to destination source
                    _source = source;
                }
                else
                {
                    // close source
                    source.Dispose();
                }
            }
            // The flag is reset, so a later save does not switch sources by mistake.
            source.SwitchToThisSource = false;

            if (progressController != null)
            {
                progressController.FinishSteps(this);
                progressController.Finish(this);
            }
        }

        /// <summary>
        /// Returns all GIF image blocks.
        /// </summary>
        GifBlock[] GetBlocks()
        {
            // The loop-count block is placed before all page blocks, ahead of the first image.
            List<GifBlock> blocks = new List<GifBlock>();

            // add application extension block
            if (_applicationExtensionBlock != null)
                blocks.Add(_applicationExtensionBlock);

            // add image blocks
            for (int i = 0; i < _pages.Count; i++)
            {
                blocks.AddRange(_pages[i].GetBlocks());
            }

            return blocks.ToArray();
        }

        /// <summary>
        /// Returns appopriate file version.
        /// </summary>
        GifFileVersion GetFileVersion()
        {
            // if application extension exists
            if(_applicationExtensionBlock != null)
                // file version is 89a
                return GifFileVersion.Version89a;

            // for each pages
            for (int i = 0; i < _pages.Count; i++)
            {
                // if page requires 89a version 
                if (_pages[i].GifVersion == GifFileVersion.Version89a)
                    // file versions is 89a
                    return GifFileVersion.Version89a;
            }
            // file versions is 87a
            return GifFileVersion.Version87a;
        }

        #endregion

    }
}
