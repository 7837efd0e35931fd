using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.ImageProcessing;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// Represents a page of <see cref="GifFile"/> object model.
    /// </summary>
    public class GifPage : ImagePage
    {
        #region Fields

        /// <summary>
        /// Internal representation of Comment Extension.
        /// </summary>
        CommentExtension _header;

        /// <summary>
        /// Internal representation of Graphics Control Extension.
        /// </summary>
        GraphicControlExtension _graphicControlExtension;

        /// <summary>
        /// Internal representation of GIF LogicalScreenDescriptor.
        /// </summary>
        ImageDescriptorBlock _logicalScreenDescriptor;

        /// <summary>
        /// Equals to 0 if the bitness was not calculated yet.
        /// </summary>
        int _bitness = 0;

        /// <summary>
        /// Owner gif file object.
        /// </summary>
        GifFile _gifFileObject;

        /// <summary>
        /// Internal representation of GIF ImageDescriptor.
        /// </summary>
        ImageDescriptor _imageDescriptor;

        /// <summary>
        /// A helper object
        /// </summary>
        ImagePaletteUtils _gifHelper = new ImagePaletteUtils();

        /// <summary>
        /// Resolution
        /// </summary>
        Resolution _pixelResolution = new Resolution(96, 96);

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPage"/> class.
        /// </summary>
        /// <param name="gifFile">Gif file object.</param>
        /// <param name="logicalScreenDescriptor">Internal representation of logical screen descriptor.</param>
        /// <param name="image">Frame image.</param>
        /// <param name="reduceThisFrameUsingPalette">Reduce this frame using this frame palette.</param>
        internal GifPage(GifFile gifFile, ImageDescriptorBlock logicalScreenDescriptor, VintasoftImage image, bool reduceThisFrameUsingPalette)
            : base(null, -1)
        {
            this._gifFileObject = gifFile;
            _logicalScreenDescriptor = logicalScreenDescriptor;

            // The image is normalized to the logical screen before any descriptor exists; the page
            // has no source and gets its descriptor from SetFrame.
            PlaceOnCanvas(image, reduceThisFrameUsingPalette);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPage"/> class.
        /// </summary>
        /// <param name="gifFile">Gif file object.</param>
        /// <param name="logicalScreenDescriptor">Internal representation of logical screen descriptor.</param>
        /// <param name="source">The image source.</param>
        /// <param name="header">The Comment Extension.</param>
        /// <param name="graphicControlExtension">The Graphics Control Extension.</param>
        /// <param name="imageDescriptor">Internal representation of GIF ImageDescriptor.</param>
        internal GifPage(GifFile gifFile, ImageDescriptorBlock logicalScreenDescriptor, ImageFileSource source, CommentExtension header, GraphicControlExtension graphicControlExtension, ImageDescriptor imageDescriptor)
            :base(source, -1)
        {
            this._gifFileObject = gifFile;

            _header = header;
            _graphicControlExtension = graphicControlExtension;
            _logicalScreenDescriptor = logicalScreenDescriptor;
            _imageDescriptor = imageDescriptor;

            // store the total length of GIF blocks, that represented by this object
            UpdatePageLength();
        }

        #endregion



        #region Properties

        #region PUBLIC

        /// <summary>
        /// Gets a width of the page, measured in pixels.
        /// </summary>
        /// <value>Width of the page, measured in pixels.</value>
        public override int Width
        {
            get
            {
                // Every page reports the logical screen size, not the frame rectangle, because
                // GetImage returns the composed screen image.
                return _logicalScreenDescriptor.Width;
            }
        }

        /// <summary>
        /// Gets a height of the page, measured in pixels.
        /// </summary>
        /// <value>Height of the page, measured in pixels.</value>
        public override int Height
        {
            get
            {
                return _logicalScreenDescriptor.Height;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel of the page.
        /// </summary>
        /// <value>
        /// Possible values of this property:
        /// - An 8 - value indicates that page contains indexed image
        /// - An 32 - value indicates that page contains color image.
        /// </value>
        public override int BitsPerPixel
        {
            get
            {
                // if bitness was not calculated yet
                if (_bitness == 0)
                {
                    // get the current frame index
                    int currentFrameIndex = GifPages.IndexOf(this);

                    // if current frame is not in the collection of frames
                    if (currentFrameIndex < 0)
                        // bitness is 8
                        return 8;

                    GifPage clearedFrame = this;

                    // if this frame is not self-contained
                    if (!IsFrameSelfContained(this, currentFrameIndex))
                    {
                        int i = currentFrameIndex;

                        // find first self-contained frame before current frame
                        do
                        {
                            // This walk relies on frame 0 always being self-contained, so i never
                            // goes below 0.
                            i--;
                            clearedFrame = GifPages[i];
                        }
                        while (!IsFrameSelfContained(clearedFrame, i));

                        // for each frame after self-contained frame, calculate the bitness
                        while (clearedFrame != this)
                        {
                            // The value is discarded; the call is made only to fill the cache of
                            // clearedFrame.
                            int bitness = clearedFrame.BitsPerPixel;
                            i++;
                            clearedFrame = GifPages[i];
                        }
                    }

                    DisposalMethod previousFrameDisposalMethod = DisposalMethod.NoDisposalSpecified;

                    // Frame 0 has no predecessor, so its predecessor's disposal is treated as
                    // NoDisposalSpecified.
                    if (currentFrameIndex > 0)
                    {
                        // get disposal method of a previous frame
                        previousFrameDisposalMethod = GifPages[currentFrameIndex - 1].DisposalMethod;
                    }

                    // for each scenario of disposal method
                    switch (previousFrameDisposalMethod)
                    {
                        case DisposalMethod.DoNotDispose:
                        case DisposalMethod.NoDisposalSpecified:

                            if (currentFrameIndex == 0)
                            {
                                _bitness = GetOwnBitness();
                                break;
                            }

                            // Drawn over the previous frame: indexed only if the result stays
                            // within one palette.
                            _bitness = CalculateBitnessForCurrentFrame(GifPages[currentFrameIndex - 1]);
                            break;

                        case DisposalMethod.RestoreToPrevious:

                            // RestoreToPrevious goes back to the latest earlier frame marked
                            // DoNotDispose; without one, the frame is drawn on an empty screen.
                            GifPage restorationPage = null;

                            // find restoration frame for the current frame
                            for (int i = currentFrameIndex - 1; i >= 0; i--)
                            {
                                if (GifPages[i].DisposalMethod == DisposalMethod.DoNotDispose)
                                {
                                    restorationPage = GifPages[i];
                                    break;
                                }
                            }

                            // if restoration frame was not found
                            if (restorationPage == null)
                            {
                                _bitness = GetOwnBitness();
                            }
                            else
                            {
                                _bitness = CalculateBitnessForCurrentFrame(restorationPage);
                            }
                            break;

                        case DisposalMethod.RestoreToBackgroundColor:

                            // if current frame is the first frame or covers the whole logical screen
                            if (currentFrameIndex == 0 || IsFullScreenFrame())
                            {
                                _bitness = GetOwnBitness();
                                break;
                            }

                            // the previous frame area was filled with the background color
                            _bitness = CalculateBitnessOnBackgroundColor(GifPages[currentFrameIndex - 1]);
                            break;

                        default:
                            // Unknown disposal values are treated as independent frames.
                            _bitness = GetOwnBitness();
                            break;
                    }
                }

                return _bitness;
            }
        }

        /// <summary>
        /// Gets the resolution of the page, measured in pixels per inch (dots per inch).
        /// </summary>
        /// <value>The page resolution, measured in pixels per inch (dots per inch).</value>
        /// <exception cref="NotSupportedException">Property value cannot be changed.</exception>
        public override Resolution Resolution
        {
            get
            {
                return _pixelResolution;
            }
            set
            {
                // Resolution is fixed at 96 DPI and cannot be changed; HasResolution always
                // reports false.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether resolution of page is specified.
        /// </summary>
        /// <value>
        /// <b>True</b> if the resolution of page is specified; otherwise, <b>false</b>.
        /// </value>
        public override bool HasResolution
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether page has local palette.
        /// </summary>
        /// <value>
        /// <b>True</b> - page has its own color palette;<br />
        /// <b>false</b> - page uses the palette of logical screen.
        /// </value>
        public bool HasLocalPalette
        {
            get
            {
                return _imageDescriptor.HasLocalColorTable;
            }
        }

        /// <summary>
        /// Gets a palette of the page image.
        /// </summary>
        /// <value>The color palette of the page image.</value>
        public override Palette Palette
        {
            get
            {
                // if image is indexed
                if (BitsPerPixel == 8)
                {
                    // get the index of current image frame
                    int srcFrameIndex = GifPages.IndexOf(this);

                    // if frame is the first frame or is not in collection
                    if (srcFrameIndex <= 0)
                        // return palette of this frame
                        return CreatePalette();

                    Palette colors = null;

                    // get the source frame (we need its palette)
                    GifPage srcFrame = this;

                    // the previous frame
                    GifPage prevFrame = this;

                    // while source frame palette is not achieved
                    do
                    {
                        // we can use source frame bitness
                        bool canUseSourceFrameBitness = true;

                        // if source frame is the first
                        if (srcFrameIndex <= 0)
                        {
                            // get source frame palette
                            colors = srcFrame.CreatePalette();
                            break;
                        }

                        // get the previous frame
                        prevFrame = GifPages[srcFrameIndex - 1];

                        // get the disposal method of previous frame
                        DisposalMethod srcFrameDisposalMethod = prevFrame.DisposalMethod;
                        switch (srcFrameDisposalMethod)
                        {
                            // if the current frame requires only previous frame
                            case DisposalMethod.NoDisposalSpecified:
                            case DisposalMethod.DoNotDispose:

                                // The frame's own palette is used only if it is full-screen and
                                // opaque; otherwise the previous frame shows through and the
                                // search continues with it.
                                if (!(srcFrame.IsFullScreenFrame() && !srcFrame.HasTransparentColor))
                                    canUseSourceFrameBitness = false;

                                // get source frame palette
                                if (canUseSourceFrameBitness)
                                    colors = srcFrame.CreatePalette();

                                break;

                            // if frame disposal method of previous frame is RestoreToPrevious
                            case DisposalMethod.RestoreToPrevious:

                                GifPage restorationPage = null;

                                // get the restoration frame (the first frame before current frame,
                                // with DisposalMethod == DisposalMethod.DoNotDispose)
                                for (int i = srcFrameIndex - 1; i >= 0; i--)
                                {
                                    if (GifPages[i].DisposalMethod == DisposalMethod.DoNotDispose)
                                    {
                                        restorationPage = GifPages[i];
                                        break;
                                    }
                                }

                                if (restorationPage == null)
                                {
                                    // get source frame palette
                                    colors = srcFrame.CreatePalette();
                                }
                                else
                                {
                                    // The search continues from the restoration frame; its palette
                                    // is not taken yet.
                                    prevFrame = restorationPage;
                                }

                                break;

                            // if frame disposal method of previous frame is RestoreToBackgroundColor
                            case DisposalMethod.RestoreToBackgroundColor:

                                // if current frame covers the whole screen
                                if (srcFrame.IsFullScreenFrame())
                                {
                                    // get source frame palette
                                    colors = srcFrame.CreatePalette();
                                    break;
                                }

                                // A partial frame over a cleared area shows pixels of the previous
                                // frame, so the search moves back.
                                canUseSourceFrameBitness = false;
                                break;
                        }

                        // if the frame palette is not achived yet
                        if (colors == null)
                        {
                            // if the source frame may be used to get palette
                            if (canUseSourceFrameBitness)
                            {
                                // Reached only when a switch case set nothing: a full-screen
                                // opaque frame found no color, or the disposal value is unknown.
                                colors = srcFrame.CreatePalette();
                            }
                            else
                            {
                                // move to prev. frame
                                srcFrameIndex--;
                                // srcFrameIndex is only decremented while srcFrame may jump to a
                                // restoration frame further back; the index check at the top of
                                // the loop uses the decremented value.
                                srcFrame = prevFrame;
                            }
                        }
                    }
                    while (colors == null);

                    return colors;
                }
                return null;
            }
        }

        /// <summary>
        /// A color palette of the frame image.
        /// </summary>
        /// <value>The color palette of the frame image.</value>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <b>null</b> reference
        /// (<b>Nothing</b> in Visual Basic).</exception>
        public Palette FramePalette
        {
            get
            {
                // Returns the active table, local or global, with the transparent entry replaced
                // by the transparent ARGB value.
                return new Palette(GetColorTable());
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                // Setting the palette always creates a local color table for this frame.
                _imageDescriptor.SetLocalColorTable(new ColorTable(value));

                // clear cached images starting from this page
                GifFile.ClearPageImagesFrom(this);
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether a "Transparent Index" is given in the
        /// Graphic Control Extension.
        /// </summary>
        /// <value>
        /// <b>True</b> if a "Transparent Index" is given in the Graphic Control Extension;
        /// otherwise, <b>false</b>.
        /// </value>
        public bool HasTransparentColor
        {
            get
            {
                if (_graphicControlExtension == null)
                    return false;

                return _graphicControlExtension.TransparentColorGiven;
            }
            set
            {
                if (value != HasTransparentColor)
                {
                    // OnChanging fires only when the value really changes, so an unchanged
                    // assignment raises no events.
                    OnChanging(EventArgs.Empty);

                    // The extension is created lazily; GetBlocks drops it again if it ends up
                    // holding only defaults.
                    if (_graphicControlExtension == null)
                        _graphicControlExtension = new GraphicControlExtension();

                    _graphicControlExtension.TransparentColorGiven = value;

                    // store the total length of GIF blocks, that represented by this object
                    UpdatePageLength();

                    // clear cached images starting from this page
                    GifFile.ClearPageImagesFrom(this);

                    OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
                }
            }
        }

        /// <summary>
        /// Gets or sets an index of color in the color table that is to be treated
        /// as transparent.
        /// </summary>
        /// <value>The index of color in the color table that is to be treated as transparent.</value>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> must be less than color count in color table.</exception>
        public byte TransparentColorIndex
        {
            get
            {
                if (_graphicControlExtension == null)
                    return 0;

                return _graphicControlExtension.TransparentColorIndex;
            }
            set
            {
                if (value != TransparentColorIndex)
                {
                    // The index must address an entry of the active table; with 4 colors, 0 to 3
                    // are valid.
                    if (value >= GetColorCount())
                        throw new ArgumentOutOfRangeException();

                    OnChanging(EventArgs.Empty);

                    if (_graphicControlExtension == null)
                        _graphicControlExtension = new GraphicControlExtension();

                    // Setting an index implies transparency, so the flag is turned on first
                    // through its own setter, which clears caches and raises its own events.
                    HasTransparentColor = true;

                    _graphicControlExtension.TransparentColorIndex = value;

                    // store the total length of GIF blocks, that represented by this object
                    UpdatePageLength();

                    // clear cached images starting from this page
                    GifFile.ClearPageImagesFrom(this);

                    OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether image of this page depends on previous pages.
        /// </summary>
        /// <value>
        /// <b>True</b> if image of this page depends on previous pages;
        /// <b>false</b> if this page is self-contained (does not depends on other frames).
        /// </value>
        public bool IsImageDependOnPreviousPages
        {
            // This checks only the disposal of the previous frame. Full-screen opaque frames are
            // independent in every case except RestoreToBackgroundColor, where any full-screen
            // frame is independent.
            get
            {
                // get the index of this frame
                int currentFrameIndex = GifFile.Pages.IndexOf(this);

                // if frame is the first frame
                if (currentFrameIndex == 0)
                    return false;

                // if frame was not added to collection of frames
                if (currentFrameIndex < 0)
                    return false;

                // return the value indicating, that current frame depends on other frames
                switch (GifFile.Pages[currentFrameIndex - 1].DisposalMethod)
                {
                    // if the current frame requires previous frame (it can be drawn only after drawing pevious frame)
                    case DisposalMethod.NoDisposalSpecified:
                    case DisposalMethod.DoNotDispose:
                    case DisposalMethod.RestoreToPrevious:
                        // Transparent pixels or uncovered areas leave earlier content visible.
                        if (HasTransparentColor || !IsFullScreenFrame())
                            return true;
                        break;

                    // if frame disposal method of previous frame is RestoreToBackgroundColor
                    case DisposalMethod.RestoreToBackgroundColor:
                        // current frame depends on previous frame
                        // if current frame does not cover whole logical screen
                        return !IsFullScreenFrame();
                    default:
                        return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the X coordinate of the upper-left corner of the frame rectangle.
        /// </summary>
        /// <value>The x-coordinate of the upper-left corner of the frame rectangle.</value>
        public int FrameLeftPosition
        {
            get
            {
                return _imageDescriptor.ImageLeftPosition;
            }
        }

        /// <summary>
        /// Gets the Y coordinate of the upper-left corner of the frame rectangle.
        /// </summary>
        /// <value>The Y coordinate of the upper-left corner of the frame rectangle.</value>
        public int FrameTopPosition
        {
            get
            {
                return _imageDescriptor.ImageTopPosition;
            }
        }

        /// <summary>
        /// The width of the frame rectangle.
        /// </summary>
        /// <value>The width of the frame rectangle.</value>
        public int FrameWidth
        {
            get
            {
                return _imageDescriptor.ImageWidth;
            }
        }

        /// <summary>
        /// The height of the frame rectangle.
        /// </summary>
        /// <value>The height of the frame rectangle.</value>
        public int FrameHeight
        {
            get
            {
                return _imageDescriptor.ImageHeight;
            }
        }

        /// <summary>
        /// Gets or sets the delay in hundredths of a second.
        /// </summary>
        /// <value>The delay in hundredths of a second.</value>
        public int Delay
        {
            get
            {
                if (_graphicControlExtension == null)
                    return 0;

                return _graphicControlExtension.DelayTime;
            }
            set
            {
                // DelayTime is stored as an unsigned 16-bit field, so the range is 0 to 65535
                // hundredths of a second.
                if (value < 0 || value > 65535)
                    throw new ArgumentOutOfRangeException();

                if (value != Delay)
                {
                    OnChanging(EventArgs.Empty);

                    if (_graphicControlExtension == null)
                        _graphicControlExtension = new GraphicControlExtension();

                    // Delay does not change pixels, so no cached images are cleared.
                    _graphicControlExtension.DelayTime = (ushort)value;

                    // store the total length of GIF blocks, that represented by this object
                    UpdatePageLength();

                    OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
                }
            }
        }

        /// <summary>
        /// Gets or sets the "Comments" of this page.
        /// </summary>
        /// <value>Comments of this page.</value>
        public string Comments
        {
            get
            {
                if (_header == null)
                    return "";

                return _header.Comment;
            }
            set
            {
                if (value != Comments)
                {
                    OnChanging(EventArgs.Empty);

                    // An empty or null comment removes the Comment Extension, so the page can be
                    // written as GIF 87a if no Graphic Control Extension remains.
                    if (value == null || value == "")
                    {
                        _header = null;
                    }
                    else
                    {
                        _header = new CommentExtension(value);
                    }

                    // store the total length of GIF blocks, that represented by this object
                    UpdatePageLength();

                    OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
                }
            }
        }


        /// <summary>
        /// Gets or sets the "Disposal Method" of this page.
        /// </summary>
        /// <value>The "Disposal Method" of this page.</value>
        public DisposalMethod DisposalMethod
        {
            get
            {
                if (_graphicControlExtension == null)
                    return DisposalMethod.NoDisposalSpecified;

                return _graphicControlExtension.DisposalMethod;
            }
            set
            {
                if (value != DisposalMethod)
                {
                    OnChanging(EventArgs.Empty);

                    if (_graphicControlExtension == null)
                        _graphicControlExtension = new GraphicControlExtension();

                    _graphicControlExtension.DisposalMethod = value;

                    // store the total length of GIF blocks, that represented by this object
                    UpdatePageLength();

                    // clear cached images starting from this page
                    GifFile.ClearPageImagesFrom(this);

                    OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
                }
            }
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Gets the GIF file.
        /// </summary>
        /// <value>The GIF file.</value>
        internal GifFile GifFile
        {
            get
            {
                return _gifFileObject;
            }
        }

        /// <summary>
        /// Gets the image descriptor.
        /// </summary>
        internal ImageDescriptor ImageDescriptor
        {
            get
            {
                return _imageDescriptor;
            }
        }

        /// <summary>
        /// Gets the version of GIF file containing this page.
        /// </summary>
        internal GifFileVersion GifVersion
        {
            get
            {
                // if page contains Comment or GraphicControlExtension blocks
                if (_graphicControlExtension != null || _header != null)
                    // page version is GIF 89a
                    return GifFileVersion.Version89a;

                // page version is GIF 87a
                return GifFileVersion.Version87a;
            }
        }

        /// <summary>
        /// Gets the image frame position in logical screen.
        /// </summary>
        internal Point FramePosition
        {
            get
            {
                return new Point(FrameLeftPosition, FrameTopPosition);
            }
        }

        /// <summary>
        /// Gets the pages of GIF file.
        /// </summary>
        internal GifPageCollection GifPages
        {
            get
            {
                return _gifFileObject.Pages;
            }
        }

        /// <summary>
        /// Gets the cached image of the frame.
        /// </summary>
        internal VintasoftImage InnerImage
        {
            get
            {
                return GifFile.GetPageImage(this);
            }
        }

        /// <summary>
        /// Returns a value, indicating whether the image of this page is required
        /// by the next page.
        /// </summary>
        internal bool IsPreviousFrameRequired()
        {
            // A frame's image needs caching only while a later frame composes from it.
            int pageIndex = GifFile.Pages.IndexOf(this);
            // if frame is not in collection or is the last frame
            if (pageIndex < 0 || pageIndex == GifFile.Pages.Count - 1)
                return false;

            // if the dispose method of this page means, that it saves dependence always
            if (this.DisposalMethod == DisposalMethod.DoNotDispose)
                return true;

            // if next page depends on previous pages
            if (pageIndex < GifFile.Pages.Count - 1 && GifFile.Pages[pageIndex + 1].IsImageDependOnPreviousPages)
                return true;

            return false;
        }

        /// <summary>
        /// Gets a count of colors in color table of the frame.
        /// </summary>
        /// <returns>Count of indexed colors in the image frame.</returns>
        internal int GetColorCount()
        {
            // The entry count is read from the active table, local or global.
            return (int)ActiveColorTable.EntryCount;
        }

        /// <summary>
        /// Returns the palette of image frame.
        /// </summary>
        /// <returns>The palette of image frame.</returns>
        internal int[] GetColorTable()
        {
            // get palette
            int[] palette = ActiveColorTable.Colors;

            // if transparency is used
            if (HasTransparentColor && TransparentColorIndex < palette.Length)
            {
                // create a copy of palette
                int[] newPalette = new int[palette.Length];
                // The shared color table array is copied so that marking transparency never
                // changes the stored table.
                palette.CopyTo(newPalette, 0);

                // fix a color in a transparency index
                newPalette[TransparentColorIndex] = ImagePaletteUtils.TransparentArgb;

                // use the fixed palette
                palette = newPalette;
            }

            return palette;
        }

        /// <summary>
        /// Gets the palette of page image as array with length 256.
        /// </summary>
        /// <returns>The palette of page image as array with length 256.</returns>
        internal int[] GetPaddedColorTable()
        {
            // The shorter table is padded with zero entries up to 256 so it fits an 8-bit indexed
            // image. For example, a 16-color table becomes 256 entries with indexes 16 to 255 set
            // to 0.
            int[] framePalette = GetColorTable();

            int[] resultPalette;

            // if frame palette is extended to 256 colors yet
            if (framePalette.Length == 256)
            {
                resultPalette = framePalette;
            }
            else
            {
                // create a copy of the palette, extended to 256 colors
                resultPalette = new int[256];
                Array.Copy(framePalette, resultPalette, Math.Min(256, framePalette.Length));
            }

            return resultPalette;
        }

        /// <summary>
        /// Gets the palette of page image.
        /// </summary>
        /// <returns>The page image palette.</returns>
        internal Palette CreatePalette()
        {
            return new Palette(GetPaddedColorTable());
        }

        /// <summary>
        /// Sets the cached image of the frame.
        /// </summary>
        /// <param name="image">The image of the frame.</param>
        internal void SetImage(VintasoftImage image)
        {
            // Cached through the same rule as composed images: stored only if a later frame needs
            // it.
            SetImageToCache(image, false);
        }

        /// <summary>
        /// Returns a value indicating whether the frame covers the whole logical screen.
        /// </summary>
        internal bool IsFullScreenFrame()
        {
            // The frame is full-screen only if it starts at 0,0 and matches the screen size
            // exactly; an offset frame of the same size is not full-screen.
            return FrameLeftPosition == 0 && FrameTopPosition == 0 &&
                FrameWidth == _logicalScreenDescriptor.Width && FrameHeight == _logicalScreenDescriptor.Height;
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Gets the color table used by the frame (local color table or color table of logical screen).
        /// </summary>
        ColorTable ActiveColorTable
        {
            get
            {
                if (_imageDescriptor.HasLocalColorTable)
                    return _imageDescriptor.LocalColorTable;

                return _logicalScreenDescriptor.ColorTable;
            }
        }

        #endregion

        #endregion



        #region Methods

        #region PROTECTED

        /// <summary>
        /// The page is built from blocks that the file has parsed already.
        /// </summary>
        protected override void Parse()
        {
        }

        #endregion

        #region PUBLIC

        /// <summary>
        /// Returns the image from the page.
        /// </summary>
        /// <param name="decodingSettings">Decoding settings which must be used in image decoding process.</param>
        /// <param name="imageLoadingProgress">
        /// The <see cref="ProgressEventArgs"/> delegate.
        /// Occurs many times during image loading and shows an image loading progress.
        /// </param>
        /// <returns>The image of the frame.</returns>
        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            if (imageLoadingProgress != null)
                imageLoadingProgress(this, new ProgressEventArgs(0, false));

            try
            {
                // get the index of current image
                int currentFrameIndex = GifPages.IndexOf(this);

                // A page not in the file cannot be composed, so the raw frame is returned.
                if (currentFrameIndex < 0)
                {
                    // return the current image
                    VintasoftImage frame = GetFrame();
                    return frame;
                }

                // get the image from the cache of GIF images for each frame
                VintasoftImage image = InnerImage;

                // if cache of this frame is not NULL
                if (image != null)
                {
                    // return copy of cached image
                    image = (VintasoftImage)image.Clone();
                    // A clone is returned so callers can dispose it without harming the cache.
                    return image;
                }

                // if GIF pages chache is used
                if (GifFile.CachePageImages)
                {
                    // if frame depends on previous frames
                    if (IsImageDependOnPreviousPages)
                    {
                        // load all previous frames, that needed for decoding of this frame
                        CacheAllNeedFrames(this);

                        // get the cached image
                        image = InnerImage;
                    }

                    // if frame is not cached yet
                    if (image == null)
                    {
                        // get image of this frame, with using frame dispose method of previous frame
                        image = GetFramedImage();
                    }

                    // get the copy of cached image; an image that the cache did not keep is returned as is
                    if (image == InnerImage)
                        image = (VintasoftImage)image.Clone();
                }
                else // if cache is not used
                {
                    // store the reference to this frame
                    GifPage frame = this;

                    // store the reference to this frame
                    GifPage currentFrame = frame;

                    // store all frames, that needed to decode this frame
                    Stack<GifPage> neededFrames = new Stack<GifPage>();

                    // fill stack with frames,
                    // that needed to decode this frame
                    do
                    {
                        // store current frame
                        neededFrames.Push(currentFrame);
                        // The chain follows GetPreviousFrame, which may skip to a restoration
                        // frame instead of the direct predecessor.
                        frame = currentFrame;
                        GifPage previousFrame = GetPreviousFrame(frame);
                        currentFrame = previousFrame;
                    }
                    while (currentFrame != null);

                    // get first frame from stack and get its image
                    frame = neededFrames.Pop();
                    // The earliest frame on the stack needs no predecessor, so GetFramedImage
                    // composes it on the screen alone.
                    image = frame.GetFramedImage();

                    // if stack has more frames
                    if (neededFrames.Count > 0)
                    {
                        // get the previous frame
                        currentFrame = frame;

                        // get the count of frames in stack
                        int neededFramesCount = neededFrames.Count;

                        // for each frame in stack
                        for (int i = 0; i < neededFramesCount; i++)
                        {
                            // get current frame
                            frame = neededFrames.Pop();

                            // if disposal method is RestoreToBackgroundColor
                            if (currentFrame.DisposalMethod == DisposalMethod.RestoreToBackgroundColor)
                            {
                                // The predecessor's area is cleared to the background before this
                                // frame is drawn.
                                frame.OverlayOnFrameWitBgColor(image, currentFrame);
                            }
                            else // if disposal method is not RestoreToBackgroundColor
                            {
                                // overlay the frame on the image
                                frame.DeriveFrame(image);
                            };

                            currentFrame = frame;
                        }
                    }
                }

                return image;

            }
            finally
            {
                if (imageLoadingProgress != null)
                    imageLoadingProgress(this, new ProgressEventArgs(100, false));
            }
        }

        /// <summary>
        /// Returns the frame of page (the <see cref="VintasoftImage"/> of the current page without using the previous frame disposal method).
        /// </summary>
        /// <returns><see cref="VintasoftImage"/> of the current page without using the previous frame disposal method.</returns>
        public VintasoftImage GetFrame()
        {
            // The raw frame is returned with no composition, at its own rectangle size, with the
            // padded palette.
            VintasoftImage result = _imageDescriptor.CreateImage();
            result.Palette.SetColors(GetPaddedColorTable());
            return result;
        }

        /// <summary>
        /// Deoptimizes the GIF page, if page depends on other pages.
        /// </summary>
        public void Deoptimize()
        {
            // if page contains indexed image
            if (BitsPerPixel == 8)
            {
                // if current frame depends on previous frame
                if (IsImageDependOnPreviousPages)
                {
                    // get value indicating, if deoptimized image requires new palette
                    bool needNewPalette = _logicalScreenDescriptor.Palette == null || !_gifHelper.IsPaletteSubset(_logicalScreenDescriptor.Palette, Palette);

                    // get frame index
                    int pageIndex = GifFile.Pages.IndexOf(this);
                    GifPage restorePageOfCurrentFrame = null;

                    // if frame index > 0 and prev. frame disposal method is incorrect
                    if (pageIndex > 0)
                    {
                        restorePageOfCurrentFrame = GifFile.Pages[pageIndex - 1];
                        // Once this frame is replaced by a full image, later frames that restore
                        // from or clear over the old chain would compose differently, so they are
                        // made independent first, before this frame changes.
                        if (restorePageOfCurrentFrame.DisposalMethod == DisposalMethod.DoNotDispose ||
                            (restorePageOfCurrentFrame.DisposalMethod == DisposalMethod.RestoreToBackgroundColor && !IsFullScreenFrame()))
                        {
                            // for each frame, that depends on current frame
                            for (int i = pageIndex + 1; i < GifFile.Pages.Count; i++)
                            {
                                // get disposal method of previous frame
                                DisposalMethod prevPageDisposalMethod = GifFile.Pages[i - 1].DisposalMethod;
                                // Frames that depend on a predecessor's disposal are rebuilt
                                // recursively through Deoptimize.
                                if (prevPageDisposalMethod == DisposalMethod.RestoreToPrevious
                                    || (prevPageDisposalMethod == DisposalMethod.RestoreToBackgroundColor && !GifFile.Pages[i].IsFullScreenFrame()))
                                {
                                    // deoptimize next frame
                                    GifFile.Pages[i].Deoptimize();
                                }
                                // A full-screen DoNotDispose frame starts a new base image, so
                                // frames after it are not affected.
                                if (GifFile.Pages[i].DisposalMethod == DisposalMethod.DoNotDispose && GifFile.Pages[i].IsFullScreenFrame())
                                    break;
                            }
                        }
                    }

                    // get image of deoptimized frame and set it as image of the frame
                    using (VintasoftImage frameImage = GetImage())
                    {
                        // The full composed image replaces this frame's descriptor at screen size.
                        PlaceOnCanvas(frameImage, needNewPalette);
                    }

                    // if restore frame for current frame exists
                    if (restorePageOfCurrentFrame != null)
                    {
                        // set the background to the frame with the backup
                        restorePageOfCurrentFrame.DisposalMethod = DisposalMethod.RestoreToBackgroundColor;
                    }

                }
                else // current frame does not depends on other frames
                    // if current frame is the first frame and current frame does not covers all screen,
                if (GifFile.Pages.IndexOf(this) == 0 && !IsFullScreenFrame())
                {
                    // get value indicating, if deoptimized image requires new palette
                    bool needNewPalette = _logicalScreenDescriptor.Palette == null || !_gifHelper.IsPaletteSubset(_logicalScreenDescriptor.Palette, Palette);

                    // enlarge image for screen, get image of frame
                    using (VintasoftImage frameImage = GetImage())
                    {
                        PlaceOnCanvas(frameImage, needNewPalette);
                    }
                }
            }
        }

        #region Save and access to blocks

        /// <summary>
        /// Returns frame image blocks contains in this frame.
        /// </summary>
        internal GifBlock[] GetBlocks()
        {
            List<GifBlock> blocks = new List<GifBlock>();

            if (_header != null)
                blocks.Add(_header);

            // if graphic control extension contains only default values, it is not needed
            if (_graphicControlExtension != null)
            {
                // A default extension is removed here, so saving changes the page length and may
                // make the page 87a.
                if (_graphicControlExtension.IsDefault)
                {
                    _graphicControlExtension = null;
                    UpdatePageLength();
                }
                else
                {
                    blocks.Add(_graphicControlExtension);
                }
            }

            blocks.Add(_imageDescriptor);

            return blocks.ToArray();
        }

        /// <summary>
        /// Updates the local palette of frame (reduces the local palette to colors used in the frame).
        /// </summary>
        internal void UpdateLocalPalette()
        {
            if (HasLocalPalette)
            {
                using (VintasoftImage pageImage = GetFrame())
                {
                    Palette thisFramePalette = _gifHelper.ExtractUsedPalette(pageImage);
                    // The palette is replaced only when used colors are fewer; assigning
                    // FramePalette also clears later cached images.
                    if (thisFramePalette.ColorCount < pageImage.Palette.ColorCount)
                        FramePalette = thisFramePalette;
                }
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns a value indicating whether a frame is self-contained or its bitness can be calculated without other frames.
        /// </summary>
        /// <param name="restorationFrame">The analyzed frame.</param>
        /// <param name="restorationFrameIndex">Index of analyzed frame in the collection.</param>
        /// <returns>
        /// Value "true" means, that bitness of this frame can be calculated without calculation of bitness of other frames;
        /// <br />Value "false" means, that bitness of some other frames must be calculated first.
        /// </returns>
        bool IsFrameSelfContained(GifPage restorationFrame, int restorationFrameIndex)
        {
            // if this frame is the first of all frames
            if (restorationFrameIndex <= 0)
                return true;

            GifPage previousFrame = GifPages[restorationFrameIndex - 1];

            // The disposal is fixed at NoDisposalSpecified; previousFrame's DisposalMethod is not
            // read, so only the first case runs.
            DisposalMethod prevFrameDisposalMethod = DisposalMethod.NoDisposalSpecified;

            // for each scenario of disposal method
            switch (prevFrameDisposalMethod)
            {
                case DisposalMethod.DoNotDispose:
                case DisposalMethod.NoDisposalSpecified:

                    // if the frame does not contains transparency and covers all image,
                    // or bitness of previous frame is calculated
                    if (restorationFrameIndex == 0 ||
                        (restorationFrame.IsFullScreenFrame() && !restorationFrame.HasTransparentColor || previousFrame._bitness != 0))
                        return true;
                    break;

                case DisposalMethod.RestoreToPrevious:

                    GifPage restorationPageOfCurrentFrame = null;

                    // find restoration frame for the current frame
                    // (the first frame with disposal method .DoNotDispose before current frame)
                    for (int i = restorationFrameIndex - 1; i >= 0; i--)
                    {
                        if (GifPages[i].DisposalMethod == DisposalMethod.DoNotDispose)
                        {
                            restorationPageOfCurrentFrame = GifPages[i];
                            break;
                        }
                    }

                    // if restoration frame was not found, or the frame does not contains transparency and covers all image,
                    // or bitness of restoration frame is calculated
                    if (restorationPageOfCurrentFrame == null ||
                        (restorationFrame.IsFullScreenFrame() && !restorationFrame.HasTransparentColor || restorationPageOfCurrentFrame._bitness != 0))
                        return true;
                    break;

                case DisposalMethod.RestoreToBackgroundColor:

                    // if frame covers the whole screen, or bitness of previous frame is calculated
                    if (restorationFrameIndex == 0 || restorationFrame.IsFullScreenFrame() ||
                        (restorationFrame.IsFullScreenFrame() && !restorationFrame.HasTransparentColor || previousFrame._bitness != 0))
                        return true;
                    break;

                default:

                    // return true, becouse current frame does not depend on other
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Caches images of all frames, that are needed for decoding of the specified frame.
        /// </summary>
        /// <param name="frame">The frame.</param>
        void CacheAllNeedFrames(GifPage frame)
        {
            GifPage currentFrame = frame;
            // Follows the same chain as GetPreviousFrame, stopping at the first frame already
            // cached.
            GifPage previousFrame = GetPreviousFrame(currentFrame);

            // frames, which images must be cached
            Stack<GifPage> neededFrames = new Stack<GifPage>();

            // while previous frame exists and is not cached
            while (previousFrame != null && previousFrame.InnerImage == null)
            {
                neededFrames.Push(previousFrame);
                currentFrame = previousFrame;
                previousFrame = GetPreviousFrame(currentFrame);
            }

            // cache images of needed frames starting from the earliest frame
            int neededFramesCount = neededFrames.Count;
            // Popped in order from earliest to latest, so each GetFramedImage finds its
            // predecessor cached when the cache keeps it.
            for (int i = 0; i < neededFramesCount; i++)
            {
                GifPage neededFrame = neededFrames.Pop();
                // The returned image is used only for caching here and is not disposed in this
                // method.
                neededFrame.GetFramedImage();
            }
        }

        /// <summary>
        /// Returns the next frame for frame analysis by the algorithm for creation of full image for current frame.
        /// </summary>
        /// <param name="restorationFrame">The analyzed frame.</param>
        /// <returns>The next frame for frame analisys.</returns>
        GifPage GetPreviousFrame(GifPage restorationFrame)
        {
            // get the index of analyzed frame
            int restorationFrameIndex = GifFile.Pages.IndexOf(restorationFrame);

            // if analyzed frame is the first frame
            if (restorationFrameIndex <= 0)
                // previous frame does not exist
                return null;

            // get the frame dispos method of previous frame
            DisposalMethod prevFrameDisposalMethod = GifFile.Pages[restorationFrameIndex - 1].DisposalMethod;

            // scenario if frame depends on other frames
            switch (prevFrameDisposalMethod)
            {
                case DisposalMethod.DoNotDispose:
                case DisposalMethod.NoDisposalSpecified:

                    // if frame is self-contained
                    if (restorationFrame.HasTransparentColor == false && restorationFrame.IsFullScreenFrame())
                        // previous frame does not exist
                        return null;

                    // return previous frame
                    return GifFile.Pages[restorationFrameIndex - 1];

                case DisposalMethod.RestoreToPrevious:

                    // if frame is self-contained
                    if (restorationFrame.HasTransparentColor == false && restorationFrame.IsFullScreenFrame())
                        // previous frame does not exist
                        return null;

                    GifPage restorationPageOfCurrentFrame = null;
                    // The nearest earlier DoNotDispose frame is the image being restored.
                    for (int i = restorationFrameIndex - 1; i >= 0; i--)
                    {
                        if (GifFile.Pages[i].DisposalMethod == DisposalMethod.DoNotDispose)
                        {
                            restorationPageOfCurrentFrame = GifFile.Pages[i];
                            break;
                        }
                    }

                    // if restoration frame was not found
                    if (restorationPageOfCurrentFrame == null)
                    {
                        // previous frame does not exist
                        return null;
                    }

                    // return restoration frame
                    return restorationPageOfCurrentFrame;

                case DisposalMethod.RestoreToBackgroundColor:

                    // if frame covers the whole screen
                    if (restorationFrame.IsFullScreenFrame())
                        // previous frame does not exist
                        return null;

                    // return previous frame
                    return GifFile.Pages[restorationFrameIndex - 1];

                default:

                    // previous frame does not exist
                    return null;
            }
        }

        /// <summary>
        /// Places the image on the logical screen, according to the page alignment of GIF file, and sets it to page.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="reduceThisFrameUsingPalette">Reduce this frame using this frame palette.</param>
        internal void PlaceOnCanvas(VintasoftImage image, bool reduceThisFrameUsingPalette)
        {
            int screenWidth = GifFile.LogicalScreenWidth;
            int screenHeight = GifFile.LogicalScreenHeight;
            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // calculate the image position on logical screen
            int left, top;
            switch (GifFile.NewPageAlign)
            {
                case PageAlignMode.Center:
                    // Centering rounds half-differences away from zero only at .5 values with
                    // banker's rounding; for example, screen 101 and image 50 give 25.5, which
                    // rounds to 26.
                    left = (int)Math.Round((screenWidth - imageWidth) / 2d);
                    top = (int)Math.Round((screenHeight - imageHeight) / 2d);
                    break;

                case PageAlignMode.Top:
                    left = (int)Math.Round((screenWidth - imageWidth) / 2d);
                    top = 0;
                    break;

                case PageAlignMode.RightTop:
                    // A negative offset means the image is larger than the screen; the crop below
                    // handles that.
                    left = screenWidth - imageWidth;
                    top = 0;
                    break;

                case PageAlignMode.Right:
                    left = screenWidth - imageWidth;
                    top = (int)Math.Round((screenHeight - imageHeight) / 2d);
                    break;

                case PageAlignMode.RightButtom:
                    left = screenWidth - imageWidth;
                    top = screenHeight - imageHeight;
                    break;

                case PageAlignMode.Bottom:
                    left = (int)Math.Round((screenWidth - imageWidth) / 2d);
                    top = screenHeight - imageHeight;
                    break;

                case PageAlignMode.LeftBottom:
                    left = 0;
                    top = screenHeight - imageHeight;
                    break;

                case PageAlignMode.Left:
                    left = 0;
                    top = (int)Math.Round((screenHeight - imageHeight) / 2d);
                    break;

                default:
                    left = 0;
                    top = 0;
                    break;
            }

            bool disposeImage = false;

            // if image does not cover the whole logical screen
            if (left != 0 || top != 0 || imageWidth < screenWidth || imageHeight < screenHeight)
            {
                // get index of background color
                int backgroundColorIndex = ImagePaletteUtils.FindColorIndex(image.Palette, GifFile.GetBackgroundColor().ToArgb());
                // If the background color is not in the image palette, the pixel at the top-right
                // corner is used as the fill index.
                if (backgroundColorIndex < 0)
                    backgroundColorIndex = _gifHelper.GetPixelIndex(image, image.Width - 1, 0);

                // create image of logical screen
                VintasoftImage canvas = GetFullFrameIndexed(image.Palette, backgroundColorIndex);

                // if image must be cropped
                bool needCrop = left < 0 || top < 0;
                if (needCrop)
                {
                    // The crop starts at the overhang and keeps the full image size; the overlay
                    // then draws only the part that fits the canvas.
                    CropCommand cropCommand = new CropCommand(new Rectangle(left < 0 ? -left : 0, top < 0 ? -top : 0, imageWidth, imageHeight));
                    image = cropCommand.Execute(image);
                    if (left < 0)
                        left = 0;
                    if (top < 0)
                        top = 0;
                }

                // overlay image on logical screen
                OverlayCommand overlayCommand = new OverlayCommand(image, new Point(left, top));
                overlayCommand.ExecuteInPlace(canvas);

                // Only the crop result is disposed here; the caller's image is never disposed.
                if (needCrop)
                    image.Dispose();

                image = canvas;
                disposeImage = true;
            }

            // The image always sits at 0,0, because it was already expanded to screen size above.
            SetFrame(image, 0, 0, reduceThisFrameUsingPalette);

            if (disposeImage)
                image.Dispose();
        }

        /// <summary>
        /// Sets the image to page.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="left">The left coordinate of image, measured in pixels.</param>
        /// <param name="top">The top coordinate of image, measured in pixels.</param>
        /// <param name="reduceThisFrameUsingPalette">Reduce this frame using this frame palette.</param>
        internal void SetFrame(VintasoftImage image, ushort left, ushort top, bool reduceThisFrameUsingPalette)
        {
            OnChanging(EventArgs.Empty);

            Palette palette = null;

            // create color table
            if (reduceThisFrameUsingPalette)
                palette = _gifHelper.ExtractUsedPalette(image);

            // Width and Height come from the logical screen, not from the image.
            _imageDescriptor = new ImageDescriptor(image, left, top, Width, Height, palette);

            // get the transparency color and set it as transparent color of the page
            int transparencyColorIndex;
            if (palette != null)
            {
                // search in palette of current frame
                transparencyColorIndex = ImagePaletteUtils.FindColorIndex(palette, ImagePaletteUtils.TransparentArgb);
            }
            else
            {
                // search in image palette, limited by size of logical screen palette
                transparencyColorIndex = ImagePaletteUtils.FindColorIndexInPalette(image.Palette, ImagePaletteUtils.TransparentArgb, GifFile.LogicalScreenPalette.ColorCount);
            }

            if (transparencyColorIndex >= 0)
            {
                // palette contains transparent color
                HasTransparentColor = true;
                // The flag is set before the index, so the index setter does not toggle
                // transparency again.
                TransparentColorIndex = (byte)transparencyColorIndex;
            }
            else
            {
                // palette does not contains transparent color
                TransparentColorIndex = 0;
                HasTransparentColor = false;
            }

            // store the total length of GIF blocks, that represented by this object
            UpdatePageLength();

            // The page's own cached image is dropped; it no longer matches the new descriptor.
            GifFile.RemovePageImage(this);

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        /// <summary>
        /// Returns an algorithm for creation of full image for current frame.
        /// </summary>
        VintasoftImage GetFramedImage()
        {
            int srcFrameIndex = GifFile.Pages.IndexOf(this);
            VintasoftImage image = null;

            // get disposal method of previous frame
            DisposalMethod srcFramePrevFrameDisposalMethod = DisposalMethod.NoDisposalSpecified;
            if (srcFrameIndex > 0)
            {
                srcFramePrevFrameDisposalMethod = GifPages[srcFrameIndex - 1].DisposalMethod;
            }

            // for each scenario of disposal method
            switch (srcFramePrevFrameDisposalMethod)
            {
                // there is no disposal method
                case DisposalMethod.NoDisposalSpecified:
                // the frame is dependent on previous frame (cannot be disposed)
                case DisposalMethod.DoNotDispose:

                    // Frame 0 is drawn on a background-filled screen.
                    if (srcFrameIndex == 0)
                    {
                        // get image of this frame on logical screen
                        image = GetFramedImageOverlayOnBasicFrame();
                    }
                    else
                    {
                        // overlay this frame on image of previous frame
                        image = GetImageOverPreviousFrame(GifPages[srcFrameIndex - 1]);
                    }

                    break;

                // if the current frame must be drawn over restoration frame
                case DisposalMethod.RestoreToPrevious:

                    GifPage restorationPage = null;

                    // find frame for include current frame to it
                    for (int i = srcFrameIndex - 1; i >= 0; i--)
                    {
                        if (GifPages[i].DisposalMethod == DisposalMethod.DoNotDispose)
                        {
                            restorationPage = GifPages[i];
                            break;
                        }
                    }

                    // make image of the frame (by restoration frame image use of current frame)
                    if (restorationPage == null)
                    {
                        image = GetFramedImageOverlayOnBasicFrame();
                    }
                    else
                    {
                        image = GetImageOverPreviousFrame(restorationPage);
                    }
                    break;

                // if the area of previous frame is filled with background color
                case DisposalMethod.RestoreToBackgroundColor:

                    // A full-screen frame fully covers the cleared area, so the predecessor is not
                    // needed.
                    if (srcFrameIndex == 0 || IsFullScreenFrame())
                    {
                        image = GetFramedImageOverlayOnBasicFrame();
                    }
                    else
                    {
                        // get image of previous frame with background color in its area
                        image = OverlayOnBasicFrame(GifPages[srcFrameIndex - 1]);
                    }
                    break;

                default:

                    image = GetFramedImageOverlayOnBasicFrame();
                    break;
            }

            // cache the frame image
            SetImageToCache(image, true);

            return image;
        }

        /// <summary>
        /// Caches the image of frame.
        /// </summary>
        /// <param name="image">Image of frame.</param>
        /// <param name="enableVectorization">A value passed to the page image cache.</param>
        void SetImageToCache(VintasoftImage image, bool enableVectorization)
        {
            if (image == null)
            {
                // A null image removes any cached image instead of storing null.
                GifFile.RemovePageImage(this);
                return;
            }

            // if image of this frame is needed for next frames
            if (IsPreviousFrameRequired())
                GifFile.SetPageImage(this, image, enableVectorization);
        }

        /// <summary>
        /// Returns the image of this frame on the logical screen filled with background color.
        /// </summary>
        VintasoftImage GetFramedImageOverlayOnBasicFrame()
        {
            VintasoftImage basicImage = GetFrame();

            if (IsFullScreenFrame())
            {
                // replace transparent color with background color
                if (HasTransparentColor)
                    basicImage.Palette.SetColor(_graphicControlExtension.TransparentColorIndex, GifFile.GetBackgroundColor().ToArgb());

                // return the image of this frame
                return basicImage;
            }

            int backColor = ImagePaletteUtils.FindColorIndex(basicImage.Palette, GifFile.GetBackgroundColor().ToArgb());

            // make basic image
            VintasoftImage res;
            // If the background color is not in the palette, an RGB canvas is used so the frame
            // can still be drawn over it.
            if (backColor >= 0)
            {
                res = GetFullFrameIndexed(basicImage.Palette, backColor);
            }
            else
            {
                res = GetFullFrameAsRgb();
            }

            // create overlay command
            OverlayCommand overlayCommand = new OverlayCommand(basicImage, FramePosition);
            overlayCommand.Transparency = true;

            // overlay image of the frame to basic frame
            overlayCommand.ExecuteInPlace(res);

            basicImage.Dispose();

            return res;
        }

        /// <summary>
        /// Return the bitness (count of colors) of image of this frame.
        /// </summary>
        /// <returns>Bitness (count of colors) of image of this frame.</returns>
        int GetOwnBitness()
        {
            // if current frame covers whole logical screen
            if (IsFullScreenFrame())
                return 8;

            // The returned index is used only for its sign: found or not found.
            int thisBitness = ImagePaletteUtils.FindColorIndexInArray(GetColorTable(), GifFile.GetBackgroundColor().ToArgb());
            // if background color present in palette
            if (thisBitness >= 0)
            {
                // image of the current frame has bitness of its frame
                return 8;
            }

            // image of the current frame has RGB bitness
            return 32;
        }

        /// <summary>
        /// Returns the image of this frame drawn over the image of previous frame.
        /// </summary>
        /// <param name="prevFrame">Previous frame.</param>
        /// <returns>Image of this frame drawn over the image of previous frame.</returns>
        VintasoftImage GetImageOverPreviousFrame(GifPage prevFrame)
        {
            VintasoftImage frameImage = GetFrame();

            // if this frame totally overlays the previous frames
            if (IsFullScreenFrame() && !HasTransparentColor)
                return frameImage;

            frameImage.Dispose();

            // GetImage returns a clone, so drawing on it does not touch the cache of prevFrame.
            VintasoftImage image = prevFrame.GetImage();
            DeriveFrame(image);
            return image;
        }

        /// <summary>
        /// Overlays the image of this frame on the image.
        /// </summary>
        /// <param name="image">The image.</param>
        private void DeriveFrame(VintasoftImage image)
        {
            VintasoftImage frameImage = GetFrame();

            // if palettes are different, convert image to RGB
            if (image.PixelFormat != PixelFormat.Bgra32 && _gifHelper.FirstMismatchIndex(image.Palette, frameImage.Palette) != 0)
            {
                ChangePixelFormatToBgrCommand changePixelFormatCommand = new ChangePixelFormatToBgrCommand(PixelFormat.Bgra32);
                changePixelFormatCommand.ExecuteInPlace(image);
            }

            // if image is indexed and frame has transparent color
            if (image.BitsPerPixel == 8 && HasTransparentColor)
            {
                // In an indexed image that stays indexed, the frame's transparent entry is given
                // the destination color with alpha 0, so both palettes stay alike.
                int frameTransparentColor = frameImage.Palette.GetColor(TransparentColorIndex);
                int imageColor = image.Palette.GetColor(TransparentColorIndex);
                if (frameTransparentColor != imageColor)
                    frameImage.Palette.SetColor(TransparentColorIndex, imageColor & 0x00FFFFFF);
            }

            OverlayCommand overlayCommand = new OverlayCommand(frameImage, FramePosition);
            overlayCommand.Transparency = true;
            // Transparency makes transparent pixels leave the destination unchanged.
            overlayCommand.ExecuteInPlace(image);

            frameImage.Dispose();
        }

        /// <summary>
        /// Returns the bitness of image of current frame, drawn over the image of previous frame.
        /// </summary>
        /// <param name="prevFrame">Previous frame.</param>
        /// <returns>Bitness of image of current frame.</returns>
        private int CalculateBitnessForCurrentFrame(GifPage prevFrame)
        {
            // if this frame image totally overlays the previous frames
            if (IsFullScreenFrame() && !HasTransparentColor)
                return 8;

            // Reading Palette here may in turn compute BitsPerPixel of earlier frames.
            Palette prevFramePalette = prevFrame.Palette;

            // if previous frame bitness is RGB
            if (prevFramePalette == null)
                return 32;

            // if palettes are different
            if (_gifHelper.FirstMismatchIndex(prevFramePalette, FramePalette) != 0)
                return 32;

            return 8;
        }

        /// <summary>
        /// Returns the bitness of image of current frame, drawn over the image of previous frame
        /// with area of previous frame filled with background color.
        /// </summary>
        /// <param name="prevFrame">Previous frame.</param>
        /// <returns>Bitness of image of current frame.</returns>
        private int CalculateBitnessOnBackgroundColor(GifPage prevFrame)
        {
            // if previous frame bitness is RGB
            if (prevFrame.BitsPerPixel == 32)
                // this frame has RGB bitness
                return 32;

            // The cleared area keeps the indexed format only if its fill color exists in the
            // palette of the previous frame.
            int backColorIndex = ImagePaletteUtils.FindColorIndexInArray(prevFrame.GetColorTable(), GifFile.GetBackgroundColor().ToArgb());

            // if background color present in palette of previous frame
            if (backColorIndex >= 0)
                return CalculateBitnessForCurrentFrame(prevFrame);

            // the overlay image has RGB bitness
            return 32;
        }

        /// <summary>
        /// Returns the image of previous frame with background color in area of previous frame.
        /// </summary>
        /// <param name="prevFrame">Previous frame.</param>
        /// <returns>The image.</returns>
        VintasoftImage OverlayOnBasicFrame(GifPage prevFrame)
        {
            VintasoftImage image = prevFrame.GetImage();
            OverlayOnFrameWitBgColor(image, prevFrame);
            return image;
        }

        /// <summary>
        /// Fills the area of restoration frame with background color and overlays the image of this frame on the image.
        /// </summary>
        /// <param name="image">Image of restoration frame.</param>
        /// <param name="restorationFrame">Restoration frame.</param>
        void OverlayOnFrameWitBgColor(VintasoftImage image, GifPage restorationFrame)
        {
            VintasoftImage restorationFrameImage;

            // The fill image is indexed if possible, so an indexed base image does not need to
            // become RGB.
            int indexofBgColorInFramePalette = ImagePaletteUtils.FindColorIndexInArray(restorationFrame.GetColorTable(), GifFile.GetBackgroundColor().ToArgb());

            // if background color present in palette of restoration frame
            if (indexofBgColorInFramePalette >= 0)
            {
                // create image filled with background color in indexed pixel format
                restorationFrameImage = _gifHelper.CreateIndexedImage(restorationFrame.FrameWidth, restorationFrame.FrameHeight, restorationFrame.FramePalette, indexofBgColorInFramePalette);
            }
            else
            {
                // create image filled with background color
                restorationFrameImage = _gifHelper.CreateSolidColorImage(restorationFrame.FrameWidth, restorationFrame.FrameHeight, GifFile.GetBackgroundColor());
            }

            OverlayCommand overlayCommand = new OverlayCommand(restorationFrameImage, restorationFrame.FramePosition);
            // The fill is drawn without transparency, so every pixel of the restoration rectangle
            // is replaced.
            overlayCommand.ExecuteInPlace(image);

            restorationFrameImage.Dispose();

            // overlay this frame on the image
            DeriveFrame(image);
        }

        /// <summary>
        /// Updates the total length of GIF blocks, that represented by this object.
        /// </summary>
        private void UpdatePageLength()
        {
            // get the total length of blocks
            long pageLength = _imageDescriptor.Length;

            if (_header != null)
                pageLength += _header.Length;

            if (_graphicControlExtension != null)
                pageLength += _graphicControlExtension.Length;

            // store the total length of GIF blocks, that represented by this object
            SetLength(pageLength);
        }

        /// <summary>
        /// Returns an image of logical screen filled with background color.
        /// </summary>
        /// <returns>Image of logical screen filled with background color.</returns>
        VintasoftImage GetFullFrameAsRgb()
        {
            return _gifHelper.CreateSolidColorImage(_logicalScreenDescriptor.Width, _logicalScreenDescriptor.Height, GifFile.GetBackgroundColor());
        }

        /// <summary>
        /// Returns an indexed image of logical screen filled with background color.
        /// </summary>
        /// <param name="framePalette">Palette of image.</param>
        /// <param name="indexofBgColorInImagePalette">Index of background color in image palette.</param>
        /// <returns>Indexed image of logical screen filled with background color.</returns>
        VintasoftImage GetFullFrameIndexed(Palette framePalette, int indexofBgColorInImagePalette)
        {
            return _gifHelper.CreateIndexedImage(_logicalScreenDescriptor.Width, _logicalScreenDescriptor.Height, framePalette, indexofBgColorInImagePalette);
        }

        #endregion

        #endregion

        #endregion
    }
}
