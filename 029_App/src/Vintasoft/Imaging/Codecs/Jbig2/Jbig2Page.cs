using System;
using System.Drawing;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles;

using App.Resources;

namespace Vintasoft.Imaging.Codecs.Jbig2
{
    /// <summary>
    /// Represents a page of JBIG2 image.
    /// </summary>
    public sealed class Jbig2Page : ImagePage
    {

        #region Fields

        /// <summary>
        /// Parser of the JBIG2 file.
        /// </summary>
        private Jbig2EncodingState _jbig2File;

        /// <summary>
        /// Palette.
        /// </summary>
        private Palette _palette;

        /// <summary>
        /// Page image in bitmap format.
        /// </summary>
        private AndroidBitmap _image;

        /// <summary>
        /// Segment with information about the page.
        /// </summary>
        private Jbig2Segment _decodedPage;

        /// <summary>
        /// Page index.
        /// </summary>
        private int _pageIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Page"/> class.
        /// </summary>
        /// <param name="fileSource">Source of the JBIG2 image file.</param>
        /// <param name="pageInfo">Information about the page.</param>
        /// <param name="fileParser">Parser of the JBIG2 file.</param>
        internal Jbig2Page(ImageFileSource fileSource, PageInformationSegment pageInfo, Jbig2EncodingState fileParser)
            : base(fileSource, pageInfo.Header.Offset)
        {
            // sets the decoded page
            this._decodedPage = pageInfo;

            // sets the file parser
            this._jbig2File = fileParser;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Page"/> class.
        /// </summary>
        /// <param name="pageInfo">Information about the page.</param>
        /// <param name="fileParser">Parser of the JBIG2 file.</param>
        internal Jbig2Page(PageInformationSegment pageInfo, Jbig2EncodingState fileParser)
            : this(null, pageInfo, fileParser)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of this image with the specified resolution, in pixels.
        /// </summary>
        public override int Width
        {
            get
            {
                return PageInformationSegment.GetWidth();
            }
        }
        /// <summary>
        /// Gets the height of this image with the specified resolution, in pixels.
        /// </summary>
        public override int Height
        {
            get
            {
                return PageInformationSegment.GetHeight();
            }
        }
        /// <summary>
        /// Gets the number of bits per pixel in image.
        /// </summary>
        public override int BitsPerPixel
        {
            get
            {
                // JBIG2 pages are always bi-level, one bit per pixel.
                return 1;
            }
        }

        /// <summary>
        /// Gets the palette if this image has a palette, otherwise this property is null.
        /// </summary>
        public override Palette Palette
        {
            get
            {
                return _palette;
            }
        }

        /// <summary>
        /// Gets the resolution of image.
        /// </summary>
        public override Resolution Resolution
        {
            get
            {
                return PageInformationSegment.GetResolution();
            }
            set
            {
                PageInformationSegment.SetResolution(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the page stores its resolution; the page information
        /// segment always has the resolution fields.
        /// </summary>
        public override bool HasResolution
        {
            get
            {
                return true;
            }
        }

        #region Internal

        /// <summary>
        /// Gets an image of this page that is stored in bitmap format.
        /// </summary>
        internal AndroidBitmap PageImage
        {
            get
            {
                return _image;
            }
        }

        /// <summary>
        /// Gets the information about the page.
        /// </summary>
        internal PageInformationSegment PageInformationSegment
        {
            get
            {
                // The cast throws if the page was built from a segment of another type; callers
                // rely on it being page information.
                return (PageInformationSegment)_decodedPage;
            }
        }

        /// <summary>
        /// Gets the number of the segment with information about the page.
        /// </summary>
        internal int PageSegmentNumber
        {
            get
            {
                // Null means the page has no information segment, so its segments cannot be
                // located in the file.
                if (_decodedPage == null)
                    throw new Jbig2DecoderException(Jbig2DecoderExceptionState.PageIsCorrupted);
                return _decodedPage.Header.GetSegmentNumber();
            }
        }

        /// <summary>
        /// Gets a page index.
        /// </summary>
        internal int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
            }
        }

        #endregion

        #endregion



        #region Methods

        /// <summary>
        /// Returns an image that corresponds to this object.
        /// </summary>
        /// <param name="imageLoadingProgress">Handler of image loading progress events.</param>
        /// <returns>Image that corresponds to this instance.</returns>
        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            // Progress is reported as 0 and 100 around decoding; these two reports cannot be
            // cancelled, only the per-segment ones can.
            if (imageLoadingProgress != null)
                imageLoadingProgress(this, new ProgressEventArgs(0, canCancel: false));

            // initializes the image that corresponds to this object
            this._image = new AndroidBitmap(this.PageInformationSegment.GetWidth(),
                this.PageInformationSegment.GetHeight(), this.PageInformationSegment.GetResolution(),
                this.PageInformationSegment.GetDefaultPixelValue());

            // read the page segments
            Decode(imageLoadingProgress);

            // convert internal image representation into bitmap

            VintasoftImage resultImage = this._image.GetBitmap();

            // The working bitmap is released after conversion so a page does not keep its decoded
            // pixels between calls, and each call decodes from scratch.
            _image = null;

            if (imageLoadingProgress != null)
                imageLoadingProgress(this, new ProgressEventArgs(100, canCancel: false));

            return resultImage;
        }

        /// <summary>
        /// Reads information about the resource and initializes the properties of <see cref="ImageFileBase.ImageFileSource"/> class.
        /// </summary>
        protected override void Parse()
        {
        }

        #region Internal

        /// <summary>
        /// Raises the Saved event.
        /// </summary>
        /// <param name="e">Arguments of the Saved event.</param>
        internal void OnSaved(ImageFileBlockSourceInfoChangedEventArgs e)
        {
            base.OnSaved(e);
        }

        /// <summary>
        /// Decodes the page.
        /// </summary>
        /// <param name="imageLoadingProgress">Handler of image loading progress events.</param>
        internal void Decode(EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            try
            {
                // get page number
                int pageNumber = this.PageInformationSegment.Header.GetPageAssociation() - 1;

                // get index of a segment associated with the specified page
                int segmentHeaderIndex = this._jbig2File.GetPageSegmentIndex(PageSegmentNumber);

                // First pass only counts this page's segments so the progress step can be sized
                // before any decoding happens.
                int n = 0;
                // count the segments defined with current page number
                for (int i = segmentHeaderIndex; i < this._jbig2File.GetCurrentSegments().Count; i++)
                {
                    // get the segment
                    Jbig2Segment segment = this._jbig2File.GetCurrentSegments()[i];

                    // if the belonging page of the current segment is not equal to the specified page
                    if (segment.Header.GetPageAssociation() != pageNumber + 1 &&
                        segment.Header.GetPageAssociation() != 0)
                        break;
                    // Segments with page association 0 belong to no single page and are counted
                    // and decoded along with the current page.
                    n++;
                }
                // calculate loading progress step value
                n = 100 / (n + 1);
                // Progress is accumulated in whole steps, so with 3 segments the step is 100 / 4 =
                // 25 and the last segment reports 75, never 100.
                int k = 0;
                // for each segment defined with current page number
                for (int i = segmentHeaderIndex; i < this._jbig2File.GetCurrentSegments().Count; i++)
                {
                    // get the segment
                    Jbig2Segment segment = this._jbig2File.GetCurrentSegments()[i];

                    // if the belonging page of the current segment is not equal to the specified page
                    if (segment.Header.GetPageAssociation() != pageNumber + 1 &&
                        segment.Header.GetPageAssociation() != 0)
                        break;

                    // read segment, decode it and write into initial data
                    this._jbig2File.GetSegment(segment, this);

                    // Cancellation is only checked when a handler is supplied; after a cancel the
                    // bitmap keeps whatever segments were drawn so far.
                    if (imageLoadingProgress != null)
                    {
                        k += n;
                        ProgressEventArgs args = new ProgressEventArgs(k, canCancel: true);
                        imageLoadingProgress(this, args);

                        // Stopping here returns normally, so the caller still converts and returns
                        // a partially decoded page.
                        if (args.Cancel)
                        {
                            // stop reading the segments
                            break;
                        }
                    }
                }
            }
            catch (NotSupportedException)
            {
                // Unsupported features keep their own exception type so the decoder can rewrap
                // them with the original message.
                throw;
            }
            catch (System.ComponentModel.LicenseException)
            {
                // Licensing failures must reach the caller unchanged instead of being reported as
                // a corrupted page.
                throw;
            }
            catch
            {
                // Any other failure during segment decoding, including index and cast errors, is
                // reported as a corrupted page.
                throw new Jbig2DecoderException(Jbig2DecoderExceptionState.PageIsCorrupted);
            }
        }
        #endregion

        #endregion

    }
}
