using System;
using System.ComponentModel;

using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
	/// <summary>
	/// Holds information about the JPEG image.
	/// </summary>
	public class JpegMetadata : JpegVirtualMetadata
	{

		/// <summary>
		/// Page of JPEG file with image.
		/// </summary>
		private JpegPage _page;

		/// <summary>
		/// JPEG file with image.
		/// </summary>
		private JpegFile _file;

		/// <summary>
		/// Name of the metadata tree: a hidden text (gaps/README.md rule 1).
		/// </summary>
		private static readonly string PropertiesTree = string.Empty;


		/// <summary>
		/// Initializes a new instance of the <see cref="JpegMetadata"/> class.
		/// </summary>
		/// <param name="file">JPEG file.</param>
		public JpegMetadata(JpegFile file) : base(PropertiesTree)
		{
			// The file is required, because every property below reads through the file or its
			// page.
			if (file == null)
				throw new ArgumentNullException();

			_file = file;
			_page = file.Page;

			// Frame header metadata is added only after all other children, so the header segment
			// is remembered here rather than added in the loop.
			SegmentBase appFrameHeader = null;

			// read JPEG data withoud image data
			foreach (JpegSegment markerCode in _file.GetSegments())
			{
				// A failure on one segment becomes a BadMetadataNode, and the remaining segments
				// are still read.
				try
				{
					// if marker is JFIF marker
					if (markerCode is AppSegmentJfif)
						AddChild(new JfifMetadata(_file, (AppSegmentJfif)markerCode));
					else
					{
						// if marker is Exif marker
						if (markerCode is ExifBlock)
						{
							try
							{
								// Exif is built from the page rather than from this segment. A
								// parse failure is recorded as a bad node under the tree name, not
								// the marker name.
								AddChild(new JpegApp1ExifSegmentMetadata(_page));
							}
							catch (Exception ex)
							{
								AddChild(new BadMetadataNode(PropertiesTree, ex));
							}
						}
						else
						{
							// if marker is commentary
							if (markerCode is CommentSegment)
							{
								AddChild(new JpegCommentMetadata(_file, (CommentSegment)markerCode));
							}
							else
							{
								// if marker is application segment
								if (markerCode is ApplicationSegment)
								{
									AddChild(new JpegApplicationSegmentMetadata(file, (ApplicationSegment)markerCode));
								}
								else
								{
									// if marker is frame header marker
									if (markerCode is SegmentBase)
										appFrameHeader = (SegmentBase)markerCode;
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// The node is named after the marker of the segment that failed.
					AddChild(new BadMetadataNode(markerCode.GetMarker().ToString(), ex));
				}
			}

			// if binary annotations are defined
			if (_page.BinaryAnnotations != null)
				AddChild(new JpegVintasoftBinaryAnnotationsMetadata(_page));

			// if XMP annotations are defined
			if (_page.XmpAnnotations != null)
				AddChild(new JpegVintasoftXmpAnnotationsMetadata(_page));

			// if ICC color profile is present
			if (_file.HasIccColorProfile)
				AddChild(new JpegIccProfileMetadata(_file));

			// if there is a frame header marker
			if (appFrameHeader != null)
				AddChild(new JpegFrameHeaderMetadata(_file, appFrameHeader));
		}

		/// <summary>
		/// Gets image width.
		/// </summary>
		[Category("JPEG")]
		public override int ImageWidth
		{
			get
			{
				return _page.Width;
			}
		}

		/// <summary>
		/// Gets image height.
		/// </summary>
		[Category("JPEG")]
		public override int ImageHeight
		{
			get
			{
				return _page.Height;
			}
		}

		/// <summary>
		/// Gets the number of bits needed to keep one pixel of the target image.
		/// </summary>
		[Category("JPEG")]
		public override int BitsPerPixel
		{
			get
			{
				return _page.BitsPerPixel;
			}
		}

		/// <summary>
		/// Gets the number of bits per pixel in source image.
		/// </summary>
		[Category("JPEG")]
		public override int SourceBitsPerPixel
		{
			get
			{
				return _page.SourceBitsPerPixel;
			}
		}

		/// <summary>
		/// Gets or sets the image resolution.
		/// </summary>
		[Category("JPEG")]
		public override Resolution Resolution
		{
			get
			{
				return _page.Resolution;
			}
			set
			{
				if (value != _page.Resolution)
				{
					_page.Resolution = value;
					OnChanged(new MetadataNodeChangedEventArgs(this, true));
				}
			}
		}

		/// <summary>
		/// Indicates whether the information about image resolution is stored in a JPEG page.
		/// </summary>
		[Category("JPEG")]
		[Description("Indicates whether the information about image resolution is stored in a JPEG page.")]
		public override bool HasResolution
		{
			get
			{
				return _page.HasResolution;
			}
		}

		/// <summary>
		/// Gets MCU height of this page.
		/// </summary>
		/// <returns>MCU height of this page.</returns>
		[Category("JPEG")]
		[Description("Height of MCU (minimal coded unit) of this page.")]
		public int McuHeight
		{
			get
			{
				return _page.McuHeight;
			}
		}

		/// <summary>
		/// Gets the restart interval.
		/// </summary>
		/// <returns>The restart interval.</returns>
		[Category("JPEG")]
		[Description("Restart interval.")]
		public int RestartInterval
		{
			get
			{
				return _page.RestartInterval;
			}
		}

		/// <summary>
		/// Gets entropy coded segment count of this page.
		/// </summary>
		/// <returns>Entropy coded segment count of this page.</returns>
		[Category("JPEG")]
		[Description("Entropy coded segment count.")]
		public int EcsCount
		{
			get
			{
				return _page.EcsCount;
			}
		}

		/// <summary>
		/// Gets mode of coding process of this page.
		/// </summary>
		[Category("JPEG")]
		[Description("Mode of coding process of this page.")]
		public JpegOperationMode OperationMode
		{
			get
			{
				return _page.OperationMode;
			}
		}

		/// <summary>
		/// Gets a JPEG color space of the page.
		/// </summary>
		[Category("JPEG")]
		[Description("The color space of this page.")]
		public JpegColorSpace ColorSpace
		{
			get
			{
				return _page.ColorSpace;
			}
		}

		/// <summary>
		/// Adds the application data.
		/// </summary>
		/// <param name="markerCode">Marker code of application data to add.</param>
		/// <param name="data">Application data to add.</param>
		public override void AddApplicationSegment(ApplicationMarkerCode markerCode, byte[] data)
		{
			// if data is incorrect
			if (data == null || data.Length == 0)
				return;

			// The application marker code is reinterpreted numerically as a JPEG marker.
			AppSegment newMarkerCode = new AppSegment((JpegMarker)(ushort)markerCode, data);
			_file.AddSegment(newMarkerCode);
			Children.Add(new JpegApplicationSegmentMetadata(_file, newMarkerCode));
		}

		/// <summary>
		/// Adds the empty comment.
		/// </summary>
		public void AddComment()
		{
			// Adds a comment segment whose text is the empty string.
			AddComment("");
		}

		/// <summary>
		/// Adds the comment.
		/// </summary>
		/// <param name="commentString">The comment.</param>
		public override void AddComment(string commentString)
		{
			CommentSegment markerCode = new CommentSegment();
			markerCode.SetData(commentString);
			_file.AddSegment(markerCode);
			Children.Add(new JpegCommentMetadata(_file, markerCode));
		}

		/// <summary>
		/// Adds the application segment.
		/// </summary>
		/// <param name="applicationSegmentMetadata">Application segment metadata.</param>
		/// <exception cref="ArgumentException">'applicationSegmentMetadata' is already added to metadata.</exception>
		public void AddApplicationSegment(JpegApplicationSegmentMetadata applicationSegmentMetadata)
		{
			// The same metadata object cannot be added twice. A duplicate throws before the file
			// is touched.
			if (Children.Contains(applicationSegmentMetadata))
				throw new ArgumentException(StringResources.AlreadyAddedToMetadata);
			_file.AddSegment(applicationSegmentMetadata.ApplicationSegment);
			Children.Add(applicationSegmentMetadata);
		}

		/// <summary>
		/// Creates JPEG APP1 segment Exif metadata.
		/// </summary>
		public override void CreateApp1ExifSegmentMetadata()
		{
			// Exif is created only once. Later calls leave the existing Exif data and node
			// unchanged.
			if (App1ExifSegmentMetadata == null)
			{
				_page.Exif = new ExifData();
				Children.Add(new JpegApp1ExifSegmentMetadata(_page));
			}
		}

		/// <summary>
		/// Creates the Vintasoft binary annotations.
		/// </summary>
		public override void CreateVintasoftBinaryAnnotations()
		{
			// Only one binary annotations node is created. Repeated calls do nothing.
			if (VintasoftBinaryAnnotations == null)
				Children.Add(new JpegVintasoftBinaryAnnotationsMetadata(_page));
		}

		/// <summary>
		/// Creates the Vintasoft XMP annotations.
		/// </summary>
		public override void CreateVintasoftXmpAnnotations()
		{
			if (VintasoftXmpAnnotations == null)
				Children.Add(new JpegVintasoftXmpAnnotationsMetadata(_page));
		}

		/// <summary>
		/// Sets the JFIF application segment.
		/// </summary>
		/// <param name="jfifMetadata">The JFIF application segment.</param>
		internal override void AddJfifMetadata(JfifMetadata jfifMetadata)
		{
			// The existing JFIF segment of the file is reused if present, so the file never holds
			// two JFIF segments.
			if (JfifMetadata == null)
			{
				AppSegmentJfif markerCode;
				if (_file.JfifApplicationSegment != null)
					markerCode = _file.JfifApplicationSegment;
				else
				{
					markerCode = new AppSegmentJfif();
					_file.JfifApplicationSegment = markerCode;
				}

				Children.Add(new JfifMetadata(_file, markerCode));
			}
			// Density, thumbnail size and thumbnail data are copied from the given metadata,
			// overwriting the current JFIF values. The size is set before the pixel data.
			this.JfifMetadata.SetDensity(jfifMetadata.XDensity, jfifMetadata.YDensity, jfifMetadata.ResolutionUnits);
			this.JfifMetadata.SetThumbnailWidth(jfifMetadata.ThumbnailWidth);
			this.JfifMetadata.SetThumbnailHeight(jfifMetadata.ThumbnailHeight);
			this.JfifMetadata.SetThumbnail24BitRGBData(jfifMetadata.GetThumbnail24BitRGBData());
		}
	}
}
