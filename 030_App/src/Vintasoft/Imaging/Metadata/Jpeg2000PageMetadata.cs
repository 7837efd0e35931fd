using System;
using System.ComponentModel;

using App;

using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
using Vintasoft.Imaging.Codecs.Jpeg2000;
using Vintasoft.Imaging.Metadata;


namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// A node that describes the metadata of <see cref="Jpeg2000Page"/> object.
    /// </summary>
    public class Jpeg2000PageMetadata : PageMetadata, IJpeg2000Metadata
    {
        #region Fields

        /// <summary>
        /// <see cref="Jpeg2000Page"/> object..
        /// </summary>
        private Jpeg2000Page _page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000PageMetadata"/> class.
        /// </summary>
        /// <param name="page">JPEG2000 page.</param>
        /// <exception cref="ArgumentNullException"><paramref name="page"/> is null reference.</exception>
        public Jpeg2000PageMetadata(Jpeg2000Page page)
            : base(StringTable.ResourceText05())
        {
            // A null page is rejected before any property reads it; every getter below
            // dereferences _page without a check.
            if (page == null)
                throw new ArgumentNullException();
            _page = page;

            // Profile nodes are built once here, so profiles added to the page later do not appear
            // in this tree.
            int iccCount = _page.IccProfileCount;
            if (iccCount > 0)
            {
                // A single profile gets a plain title; several get numbered titles so the nodes
                // can be told apart.
                if (iccCount == 1)
                {
                    AddChild(new Jpeg2000IccProfileMetadata(StringTable.ResourceText06(), _page, 0));
                }
                else
                {
                    for (int i = 0; i < iccCount; i++)
                    {
                        // Titles are numbered from 1 while the profile index passed on stays
                        // zero-based; with three profiles the titles use 1, 2 and 3 for indices 0,
                        // 1 and 2.
                        string profileTitle = string.Format(StringTable.ResourceText07(), i + 1);
                        AddChild(new Jpeg2000IccProfileMetadata(profileTitle, _page, i));
                    }
                }
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating the width in pixels of the JPEG2000 page.
        /// </summary>
        [Category("JPEG2000")]
        public override int ImageWidth
        {
            get
            {
                return _page.Width;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the height in pixels of the JPEG2000 page.
        /// </summary>
        [Category("JPEG2000")]
        public override int ImageHeight
        {
            get
            {
                return _page.Height;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the pixel depth of the JPEG2000 page in bits.
        /// </summary>
        [Category("JPEG2000")]
        public override int BitsPerPixel
        {
            get
            {
                return _page.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel in the original JPEG2000 page.
        /// </summary>
        [Category("JPEG2000")]
        public override int SourceBitsPerPixel
        {
            get
            {
                return _page.SourceBitsPerPixel;
            }
        }

        /// <summary>
        /// Resolution (in pixels per inch) of JPEG2000 page.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Resolution of JPEG2000 page, in pixels per inch.")]
        public override Resolution Resolution
        {
            get
            {
                return _page.Resolution;
            }
            set
            {
                // Raising the changed event with the node itself lets listeners refresh the tree
                // after the page's resolution is replaced.
                _page.Resolution = value;

                OnChanged(new MetadataNodeChangedEventArgs(this, true));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the information about image resolution is storead in a JPEG2000 page
        /// (is true - stored; is false - no).
        /// </summary>
        [Category("JPEG2000")]
        [Description("Indicates whether the information about image resolution is stored in a JPEG2000 page.")]
        public override bool HasResolution
        {
            get
            {
                return _page.HasResolution;
            }
        }

        /// <summary>
        /// Gets the format of JPEG2000 file.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Format of JPEG2000 file.")]
        public Jpeg2000FileFormat FileFormat
        {
            get
            {
                return _page.FileFormat;
            }
        }

        /// <summary>
        /// Gets the color space type of JPEG2000 page.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Color space type of JPEG2000 page.")]
        public Jpeg2000ColorSpaceType ColorSpace
        {
            get
            {
                return (Jpeg2000ColorSpaceType)_page.ColorSpace;
            }
        }

        /// <summary>
        /// Gets the number of color components.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Number of color components.")]
        public int NumberOfComponents
        {
            get
            {
                return _page.NumberOfComponents;
            }
        }

        /// <summary>
        /// Gets the organization of the compressed data in the codestream.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Organization of the compressed data in the codestream.")]
        public ProgressionOrder ProgressionOrder
        {
            get
            {
                return _page.ProgressionOrder;
            }
        }

        /// <summary>
        /// Gets a value indicating the number of quality layers in the JPEG2000 image.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Number of quality layers in the JPEG2000 image.")]
        public int QualityLayerCount
        {
            get
            {
                return _page.QualityLayerCount;
            }
        }

        /// <summary>
        /// Gets a value indicating the width, in pixels, of image tile.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Width, in pixels, of image tile.")]
        public int TileWidth
        {
            get
            {
                return _page.TileWidth;
            }
        }

        /// <summary>
        /// Gets a value indicating the height, in pixels, of image tile.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Height, in pixels, of image tile.")]
        public int TileHeight
        {
            get
            {
                return _page.TileHeight;
            }
        }

        /// <summary>
        /// Gets a value indicating the count of tiles in the JPEG2000 image.
        /// </summary>
        [Category("JPEG2000")]
        [Description("Count of tiles in the JPEG2000 image.")]
        public int TileCount
        {
            get
            {
                return _page.TileCount;
            }
        }

        /// <summary>
        /// Gets a value indicating the number of discrete wavelet transformation levels (decomposition levels).
        /// </summary>
        [Category("JPEG2000")]
        [Description("Number of discrete wavelet transformation levels (decomposition levels).")]
        public int WaveletLevels
        {
            get
            {
                return _page.WaveletLevels;
            }
        }


        /// <summary>
        /// Gets a brand of JPEG2000 file
        /// (a four-character string, "jp2" for JPEG2000 formats;
        /// "jpx" for ITU-T T.801 | ISO/IEC 15444-2; "jpm" for JPEG 2000 compound image
        /// format; "mjp" for motion JPEG2000).
        /// </summary>
        public string Brand
        {
            get
            {
                // A file with no file type box yields null, not an empty string.
                if (_page.FileTypeBox != null)
                    return _page.FileTypeBox.Brand;
                return null;
            }
        }

        /// <summary>
        /// Gets the color space specifications.
        /// </summary>
        public IJpeg2000ColorSpaceSpecification[] ColorSpaceSpecifications
        {
            get
            {
                ColorSpecificationBox colorSpecificationBox = _page.ColorSpecification;
                // Null means the page has no colour specification box; an empty array means the
                // box exists but holds no enumerated methods.
                if (colorSpecificationBox == null)
                    return null;
                else
                {
                    System.Collections.Generic.List<App.IColorSpecificationMethod> colorSpecificationMethods = colorSpecificationBox.ColorSpecificationMethods;
                    System.Collections.Generic.List<IJpeg2000ColorSpaceSpecification> colorSpaceSpecifications = new System.Collections.Generic.List<IJpeg2000ColorSpaceSpecification>();
                    for (int i = 0; i < colorSpecificationMethods.Count; i++)
                    {
                        // Only enumerated colour space methods are exposed; any other method kind
                        // in the box is skipped.
                        App.EnumeratedColorSpaceMethod method = colorSpecificationMethods[i] as App.EnumeratedColorSpaceMethod;
                        if (method != null)
                            colorSpaceSpecifications.Add(new Jpeg2000EnumeratedColorSpaceSpecification(method));
                    }

                    return colorSpaceSpecifications.ToArray();
                }
            }
        }

        /// <summary>
        /// Gets the array that specifies the number of source image bits per channel.
        /// </summary>
        public int[] SourceBitsPerChannels
        {
            get
            {
                return _page.SourceBitsPerChannels;
            }
        }

        #endregion

    }
}
