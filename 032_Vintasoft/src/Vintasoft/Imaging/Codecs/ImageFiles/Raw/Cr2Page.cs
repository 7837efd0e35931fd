/*
 * Decodes the single page of a CR2 raw camera file from an already parsed TIFF structure, whose
 * image file directories are reached by fixed index: the first holds make, model, resolution and
 * the EXIF maker note, the second an embedded JPEG thumbnail, the third a raw preview and the
 * fourth the sensor data. The constructor stores that structure and runs Parse, which fills in the
 * maker, model, camera profile, bit depth, band count and image size that the image methods rely
 * on. GetImage finds the sensor strip and the maker note, derives camera multipliers, and decodes
 * the strip through an uncompressed or a lossless decoder. It then runs demosaicing and color
 * conversion into a 48-bit BGR buffer and copies that buffer into a new image. The thumbnail and
 * preview methods instead read one byte range from the shared source stream under a lock, then
 * hand it to the JPEG decoder or copy it row by row.
 */
using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;

using RawInternal;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw
{
	/// <summary>
	/// Represents the page image of a .CR2 image file.
	/// </summary>
	public sealed class Cr2Page : RawImagePageBase
	{
		/// <summary>
		/// Parsed TIFF structure of the file; every image method indexes its directories directly,
		/// and it must be assigned before Parse runs.
		/// </summary>
		private TiffFile m_tiffDocument;

		/// <summary>
		/// Profile looked up in Parse from the normalized maker and model; GetImage uses it for
		/// size correction, cropping, the demosaic context and the color table, and Parse checks it
		/// for null before correcting the size.
		/// </summary>
		private CameraProfile m_cameraProfile;

		/// <summary>
		/// Created in Parse from the first directory's tags; applied to every image these methods
		/// return, and asked at the end of Parse to adjust width, height and resolution.
		/// </summary>
		private MetadataWriter m_metadataWriter;

		/// <summary>
		/// Only stored and returned through LayerIndex; no code here reads it for decoding.
		/// </summary>
		private int m_layerIndex;

		/// <summary>
		/// Sample precision read from the raw header in Parse; the default 16 remains when the file
		/// has fewer than four directories.
		/// </summary>
		private int m_iColorDepth = 16;

		/// <summary>
		/// Component count from the same raw header; together with m_iColorDepth it gives
		/// SourceBitsPerPixel.
		/// </summary>
		private int m_iColorBands = 3;

		/// <summary>
		/// Normalized through SupportedCameras in Parse; stays empty until then, and m_sModel also
		/// picks the sensor layout in GetImage.
		/// </summary>
		private string m_sMaker = string.Empty;

		private string m_sModel = string.Empty;

		#region Public properties

		/// Returns the camera maker.
		public override string Maker
		{
			get
			{
				return m_sMaker;
			}
		}

		/// Returns the camera model.
		public override string Model
		{
			get
			{
				return m_sModel;
			}
		}

		/// Returns the number of bits per pixel of the image.
		public override int SourceBitsPerPixel
        {
            get
            {
                // One band counts once, any other band count counts as three: depth 14 with 4
                // bands gives 42, depth 14 with 1 band gives 14, and the defaults give 48.
                return m_iColorDepth * (m_iColorBands == 1 ? 1 : 3);
            }
        }

		#endregion

		#region Internal properties

		/// <summary>
		/// Plain pass-through to m_layerIndex with no range check.
		/// </summary>
		internal int LayerIndex
		{
			get
			{
				return m_layerIndex;
			}
			set
			{
				m_layerIndex = value;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Cr2Page"/> class.
		/// </summary>
		/// <param name="source">Source image file for page.</param>
		/// <param name="tiffFile">TIFF file object of page.</param>
		internal Cr2Page(ImageFileSource source, TiffFile tiffFile)
			: base(source, 0)
		{
			// Stored before Parse because Parse reads the directories from this object.
			m_tiffDocument = tiffFile;

			Parse();
		}
		#endregion

		#region Methods

		#region Internal

		/// <summary>
		/// Returns the image file directories of the page.
		/// </summary>
		internal override object GetRawMetadata()
		{
			// Hands out the whole directory collection, not only the first directory.
			return m_tiffDocument.ImageFileDirectories;
		}

		#endregion

		#region Public

		/// <summary>
		/// Returns an image from the page.
		/// </summary>
		/// <param name="decodingSettings">Specifies the image decoding settings.</param>
		/// <param name="progressController">Controller for image loading progress.</param>
		/// <returns>Image of page.</returns>
		public override VintasoftImage GetImage(DecodingSettings decodingSettings, IProgressController progressController)
		{
            // The sensor data lives in the fourth directory, so a file with fewer than four yields
            // null rather than an exception.
            if (m_tiffDocument.Pages.Count < 4)
                return null;

            TiffTagCollection raw0Tags = m_tiffDocument.Pages[3].IFD.Tags;

            if(raw0Tags == null)
                return null;

            // The strip offset is read as a single integer, so only one strip is used; its absence
            // throws with the message key shown.
            TiffTag stripOffsetsTag = raw0Tags.Find(TiffTagId.StripOffsets);
            if (stripOffsetsTag == null)
                throw new NullReferenceException(RawFormatKeys.ModelTag);

            // it is the beginning of the compressed raw image
            int rawOffset = Convert.ToInt32(stripOffsetsTag.Data);

            TiffTag stripByteCountsTag = raw0Tags.Find(TiffTagId.StripByteCounts);
            if (stripByteCountsTag == null)
                throw new NullReferenceException(RawFormatKeys.SerialTag);

            Convert.ToInt32(stripByteCountsTag.Data);

            // The maker note comes from the EXIF block of the first directory; both its file
            // offset and its raw bytes are used below.
            TiffTag exifTag = m_tiffDocument.Pages[0].IFD.ExifTags.Find(ExifTagId.MakerNote/*37500*/);

            if (exifTag == null)
                throw new NullReferenceException(RawFormatKeys.ManufacturerTag);

            // maker note binary image itself
            long offset = exifTag.Offset + 8;
            // Overwritten inside the lock by the four bytes read at offset.
            long subIfdStart = 0/*IFD offset*/;

            // Seeking and reading on the shared stream must not interleave with other threads; the
            // thumbnail and preview methods take the same lock.
            lock (Source.Stream)
            {
                // In little-endian files the bytes 08 00 00 00 give 8; in big-endian files 00 00
                // 00 08 give the same 8.
                Source.Position = offset;

                // read IFD offset of the maker note
                if (m_tiffDocument.Format == TiffFileFormat.LittleEndian)
                    subIfdStart = Source.ReadByte() |           // low-byte first
                                    Source.ReadByte() << 8 |
                                    Source.ReadByte() << 16 |
                                    Source.ReadByte() << 24;
                else
                    subIfdStart = Source.ReadByte() << 24 |     // high-byte first
                                    Source.ReadByte() << 16 |
                                    Source.ReadByte() << 8 |
                                    Source.ReadByte();
            }

            // Parses the maker note bytes as a tag structure starting at subIfdStart in the file's
            // own byte order; its tags feed the multipliers and the color decoder factory.
            RawTiffReader makerNoteReader = new RawTiffReader((byte[])exifTag.Data, subIfdStart, m_tiffDocument.Format);

            // The multipliers are passed only to the lossless decoder; the other branch does not
            // use them.
            ushort[] cam_mul = CalculateCamMul(makerNoteReader.GetTags());
            // The tag numbered 50752 is optional; when it is absent, sliceInfo stays null and both
            // decoders receive null.
            TiffTag sliceTag = raw0Tags.Find(50752);
            ushort[] sliceInfo = null;
            if (sliceTag != null)
                sliceInfo = (ushort[])sliceTag.Data;

            // Both are filled through out parameters of the decoders.
            int colorMode = 0, raw_width = 0;

            // Start(3) matches the three NextStage calls each branch makes: here, after decoding,
            // and after writing pixels.
            if (progressController != null)
            {
                progressController.Start(3);
                if (!progressController.NextStage(this, true))
                    return null;
            }

            int height = 0, width = 0;
            byte[] imagedata = null;

            // The uncompressed decoder runs first and reports the color mode and dimensions; its
            // result chooses the branch below.
            UncompressedDecoder rawDecoder = new UncompressedDecoder();
            ushort[] imaged = rawDecoder.Decode(
                Source, rawOffset,
                out raw_width, out height, out width,
                out colorMode, sliceInfo,
                progressController, this);

            if (progressController != null && progressController.IsCanceled)
                return null;

            // The lossless path runs only when the first decoder returned no samples and reported
            // color mode 15; every other outcome goes to the else branch with whatever imaged
            // holds.
            if (imaged == null && colorMode == 15)
            {
                LosslessDecoder losslessDecoder = new LosslessDecoder();
                imaged = losslessDecoder.Decode(
                    Source, rawOffset,
                    out raw_width, out height, out width,
                    out colorMode, sliceInfo, cam_mul,
                    progressController, this);

                if (progressController != null)
                {
                    if (progressController.IsCanceled)
                        return null;

                    if (!progressController.NextStage(this, true))
                        return null;
                }

                // Four zero values serve as initial context data and are replaced by the decoder
                // output on the next lines.
                ushort[] data = new ushort[4];
                // This branch uses a fixed Layout2110 layout and a depth of 14 rather than the
                // reported color mode.
                DemosaicContext raw = new DemosaicContext(m_cameraProfile, RawSignatureId.Layout2110, GetInterpolationMethod(decodingSettings), 14, data);
                ColorDecoder decoder = DecoderFactory.FetchDecoder(this, makerNoteReader.GetTags(), m_tiffDocument.Format, raw, decodingSettings);
                // The decode result becomes raw.Data; its first three values scale the matrix rows
                // below.
                raw.Data = decoder.Decode(imaged, 0, new Size(width, height));

                ColorMatrixTransform cam = new ColorMatrixTransform();
                // The profile's color table yields a matrix whose first nine entries are used as a
                // 3x3 matrix.
                double[] rSrgb2cam = cam.GetMatrix(m_cameraProfile.GetColorTable());

                // ix indexes samples in imaged; end marks where the next input row starts.
                int ix = 0, end = 0;

                if (progressController != null)
                {
                    // One progress step per output row.
                    progressController.StartSteps(imageSize.Height);
                }

                // output buffer stride
                int outputBufferStride = raw_width * 2;
                // The stride is raw_width*2 rounded up to a multiple of four bytes: raw_width 5
                // gives 10, then 12; raw_width 8 gives 16, which is unchanged.
                if ((outputBufferStride % 4) != 0)
                    outputBufferStride += (4 - (outputBufferStride % 4)); // the row is always aligned on four bytes boundary
                // The buffer holds imageSize.Height rows of that stride.
                imagedata = new byte[outputBufferStride * imageSize.Height];

                int rowOffset = 0, count = 0;

                // Row r of the matrix is multiplied by raw.Data[r], so each channel factor is part
                // of the matrix before Pack receives it.
                rSrgb2cam[ 0] *= raw.Data[0];
                rSrgb2cam[ 1] *= raw.Data[0];
                rSrgb2cam[ 2] *= raw.Data[0];
                rSrgb2cam[ 3] *= raw.Data[1];
                rSrgb2cam[ 4] *= raw.Data[1];
                rSrgb2cam[ 5] *= raw.Data[1];
                rSrgb2cam[ 6] *= raw.Data[2];
                rSrgb2cam[ 7] *= raw.Data[2];
                rSrgb2cam[ 8] *= raw.Data[2];

                for (int i = 0; i < height; i++)
                {
                    // Each row starts raw_width samples after the previous one, while ix advances
                    // three samples per pixel inside the row.
                    ix = end;
                    count = rowOffset;

                    if (progressController != null)
                    {
                        // Cancelling here returns null before any output image exists, so nothing
                        // needs disposing.
                        if (progressController.IsCanceled || !progressController.NextStep(this, true))
                            return null;
                    }

                    for (int j = 0; j < width; j++)
                    {
                        // The three samples of a pixel are passed in reverse order (ix+2, ix+1,
                        // ix), with count as the byte position in imagedata.
                        ColorMatrixTransform.Pack(rSrgb2cam, imaged[ix + 2], imaged[ix + 1], imaged[ix], imagedata, count);

                        ix += 3;
                        // Six bytes per pixel are three 16-bit samples, the size of a Bgr48 pixel.
                        count += 6;
                    }
                    end += raw_width;
                    rowOffset += outputBufferStride;
                }
            }
            else
            {
                // The profile corrects height and width before cropping and decoding use them.
                m_cameraProfile.GetCorrectSize(ref height, ref width, true);

                // Layout0112 is the default; Layout1201 is chosen by the test below.
                RawSignatureId signature = RawSignatureId.Layout0112;
                string model = SupportedCameras.GetCorrectCameraModel(m_sModel);
                // Because && binds tighter than ||, the test is true when raw_width is 4480 and
                // the model differs from the first string, or when the model equals any of the
                // listed strings.
                if (raw_width == 4480 && model != StringTable.DecodeStringAt3810Len44() ||
                    (model == StringTable.DecodeModelString1() ||
                     model == StringTable.DecodeModelString2() ||
                     model == StringTable.DecodeModelString3() ||
                     model == StringTable.DecodeModelString4() ||
                     model == StringTable.DecodeModelString5() ||
                     model == StringTable.DecodeStringAt5082Len28() ||
                     model == StringTable.DecodeStringAt3050Len30() ||
                     model == StringTable.DecodeStringAt5462Len28() ||
                     model == StringTable.DecodeModelString6() ||
                     model == StringTable.DecodeStringAt58Len28() ||
                     model == StringTable.DecodeStringAt4562Len28() ||
                     model == StringTable.DecodeStringAt3980Len26()))
                {
                    signature = RawSignatureId.Layout1201;
                }

                ImageCropper cropper = new ImageCropper();
                // The cropped samples go only into the demosaic context; the decoder and the color
                // corrector below still read the uncropped imaged with raw_width as the row
                // length.
                ushort[] data = cropper.Crop(imaged, raw_width, height, width, m_cameraProfile);
                if (progressController != null)
                {
                    if (!progressController.NextStage(this, true))
                        return null;
                }

                // Unlike the lossless branch, this context receives the color mode reported by the
                // decoder.
                DemosaicContext raw = new DemosaicContext(m_cameraProfile, signature, GetInterpolationMethod(decodingSettings), colorMode, data);
                ColorDecoder decoder = DecoderFactory.FetchDecoder(this, makerNoteReader.GetTags(), m_tiffDocument.Format, raw, decodingSettings);
                // The decode result replaces the cropped data held in the context.
                raw.Data = decoder.Decode(imaged, raw_width, new Size(width, height));

                // The corrector is built from the context and turns imaged into the byte buffer
                // that is copied into the image below.
                ColorCorrector converter = ColorCorrectorFactory.Create(raw, progressController, this);
                imagedata = converter.Process(imaged, raw_width, width, height);
                if (progressController != null && progressController.IsCanceled)
                    return null;
            }

            // create resulting image
            VintasoftImage dstImage = new VintasoftImage(
                imageSize.Width,
                imageSize.Height,
                PixelFormat.Bgr48
                );

            PixelManipulator pm = null;
            // On any cancelled exit from the try block, the finally disposes the partly built
            // image; on the normal path the finally does nothing.
            try
            {
                pm = dstImage.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, imageSize.Width, imageSize.Height), BitmapLockMode.ReadWrite);

                // The whole buffer is written in one call starting at row 0, so it must already be
                // laid out as consecutive rows matching the image.
                pm.WriteRowDataUnsafe(0, imagedata, 0, imagedata.Length);

                if (progressController != null)
                {
                    if (!progressController.NextStage(this, true))
                    {
                        // A cancelled stage unlocks and closes with false, while the success path
                        // closes with true.
                        pm.UnlockPixels();
                        dstImage.ClosePixelManipulator(false);
                        return null;
                    }
                }

                PixelWriter writer = new PixelWriter();
                // PixelWriter then works over the locked pixels, reporting per-row progress
                // through the same controller.
                writer.Process(pm, dstImage.PixelFormat, dstImage.Height, dstImage.Width, progressController, this);

                // Pixels are unlocked before the manipulator is closed on both the cancel and the
                // success paths.
                pm.UnlockPixels();
                if (progressController != null)
                {
                    if (progressController.IsCanceled)
                    {
                        dstImage.ClosePixelManipulator(false);
                        return null;
                    }
                }

                dstImage.ClosePixelManipulator(true);

                if (dstImage != null)
                    dstImage.Resolution = resolutionValue;

                // Copies the parsed tag metadata onto the decoded image.
                m_metadataWriter.ApplyMetadata(dstImage);
                if (progressController != null)
                    progressController.Finish(this);
            }
            finally
            {
                if (progressController != null && progressController.IsCanceled)
                {
                    dstImage.Dispose();
                    dstImage = null;
                }
            }

            return dstImage;
		}

        /// <summary>
        /// Returns a thumbnail image of the page.
        /// </summary>
        /// <param name="progressDelegate">A <see cref="System.EventHandler{ProgressEventArgs}" /> that represents the method that
        /// will handle the event for loading of image.</param>
        /// <returns>
        /// A thumbnail image of the page.
        /// </returns>
        public override VintasoftImage GetThumbnailImage(EventHandler<ProgressEventArgs> progressDelegate)
        {
            VintasoftImage image = null;

            // The second directory describes the embedded thumbnail; this method does not check
            // the directory count first.
            TiffTagCollection ifdTags = m_tiffDocument.Pages[1].IFD.Tags;

            // The JPEG start offset is required, and a missing tag raises a failure carrying the
            // decoded message.
            TiffTag tag = ifdTags.Find(TiffTagId.JPEGInterchangeFormat/*513*/);
            if (tag == null)
                throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt854Len12());

            // it is the beginning of the jpeg image
            int offset = Convert.ToInt32(tag.Data);
            // A negative offset is treated as a corrupt file rather than being seeked to.
            if (offset < 0)
                throw new RawImageFileException(RawStreamState.Failure_CorruptFile);

            TiffTag tag514 = ifdTags.Find(TiffTagId.JPEGInterchangeFormatLength/*514*/);
            if (tag514 == null)
                throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt2092Len12());

            // length of embedded jpeg
            int length = Convert.ToInt32(tag514.Data);
            // A zero or negative length is rejected before the buffer is allocated.
            if (length <= 0)
                throw new RawImageFileException(RawStreamState.Failure_UnknownImageSize);

            byte[] imageData;

            // Position and read must stay together under the shared stream lock.
            lock (Source.Stream)
            {
                Source.Position = offset;
                imageData = new byte[length];
                Source.ReadBytes(imageData);
            }

            // The JPEG is decoded from an in-memory copy, first frame only, and both stream and
            // decoder are disposed afterwards.
            using (MemoryStream dataStream = new MemoryStream(imageData))
            using (JpegDecoder jpeginput = new JpegDecoder(dataStream))
            {
                image = jpeginput.GetImage(0, progressDelegate);
            }

            // The thumbnail gets the same metadata as the full image.
            m_metadataWriter.ApplyMetadata(image);

            return image;
        }

        /// <summary>
        /// Returns a preview image of the page.
        /// </summary>
        /// <param name="progressDelegate">A <see cref="System.EventHandler{ProgressEventArgs}" /> that represents the method that
        /// will handle the event for loading of image.</param>
        /// <returns>
        /// A preview image of the page.
        /// </returns>
        public override VintasoftImage GetPreviewImage(EventHandler<ProgressEventArgs> progressDelegate)
        {            
            VintasoftImage image = null;

            // The preview comes from the first directory.
            TiffPage page = m_tiffDocument.Pages[0];
            TiffTagCollection ifdTags = page.IFD.Tags;

            TiffTag compressionTag = ifdTags.Find(TiffTagId.Compression);
            if (compressionTag == null)
                throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt1742Len22());
            int tagValue = Convert.ToInt32(compressionTag.Data);

            // Only compression values 1 and 6 are handled; any other value falls through to the
            // NotSupported exception.
            switch (tagValue)
            {
                case 1: // uncompressed
                case 6: // JPEG
                {
                    // An uncompressed preview is decoded by the TIFF page itself.
                    if (tagValue == 1)
                        image = page.GetImage(progressDelegate);
                    else
                    {
                        // For a JPEG preview, one strip offset and one byte count locate the whole
                        // stream.
                        TiffTag tag273 = ifdTags.Find(TiffTagId.StripOffsets/*273*/);
                        if (tag273 == null)
                            throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt854Len12());

                        // it is the beginning of the jpeg image
                        int offset = Convert.ToInt32(tag273.Data);
                        if (offset < 0)
                            throw new RawImageFileException(RawStreamState.Failure_CorruptFile);

                        TiffTag tag279 = ifdTags.Find(TiffTagId.StripByteCounts/*279*/);
                        if (tag279 == null)
                            throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt2092Len12());

                        // length of embedded jpeg
                        int length = Convert.ToInt32(tag279.Data);
                        if (length <= 0)
                            throw new RawImageFileException(RawStreamState.Failure_UnknownImageSize);

                        byte[] imageData;

                        lock (Source.Stream)
                        {
                            Source.Position = offset;
                            imageData = new byte[length];
                            Source.ReadBytes(imageData);
                        }

                        using (MemoryStream dataStream = new MemoryStream(imageData))
                        using (JpegDecoder jpeginput = new JpegDecoder(dataStream))
                        {
                            image = jpeginput.GetImage(0, progressDelegate);
                        }
                    }

                    // Metadata is applied in both the uncompressed and the JPEG cases.
                    m_metadataWriter.ApplyMetadata(image);

                    return image;
                }
            }

            throw new RawImageFileException(RawStreamState.Failure_NotSupported);
        }

        /// <summary>
        /// Overload with no progress reporting.
        /// </summary>
        public VintasoftImage GetRawPreviewImage()
        {
            return GetRawPreviewImage(null);
        }

		/// <summary>
		/// Returns a raw preview image of the page.
		/// </summary>
		/// <param name="progressDelegate">A <see cref="EventHandler&lt;ProgressEventArgs&gt;" /> that represents the method
		/// that will handle event, that occurs when the image is loading.</param>
		/// <returns>A image of .CR2 file without any conversion and color correction.</returns>
		/// <exception cref="RawImageFileException">RAW preview image is not found in the file.</exception>
		public VintasoftImage GetRawPreviewImage(EventHandler<ProgressEventArgs> progressDelegate)
		{
			VintasoftImage image = null;

            // Fewer than three directories yields null here, whereas the thumbnail and preview
            // methods index without a check.
            if (m_tiffDocument.Pages.Count < 3)
				return null;

            // The raw preview lives in the third directory.
            TiffPage page = m_tiffDocument.Pages[2];
            TiffTagCollection ifdTags = page.IFD.Tags;

            TiffTag compressionTag = ifdTags.Find(TiffTagId.Compression);
            if (compressionTag == null)
                throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt1742Len22());
            int tagValue = Convert.ToInt32(compressionTag.Data);

            switch (tagValue)
            {
                case 1: // uncompressed
                case 6: // JPEG
                {
                    if (tagValue == 1)
                        image = page.GetImage(progressDelegate);
                    else
                    {
                        TiffTag tag273 = ifdTags.Find(TiffTagId.StripOffsets/*273*/);
                        if (tag273 == null)
                            throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt854Len12());

                        // it is the beginning of the image data
                        int offset = Convert.ToInt32(tag273.Data);
                        if (offset < 0)
                            throw new RawImageFileException(RawStreamState.Failure_CorruptFile);

                        TiffTag tag279 = ifdTags.Find(TiffTagId.StripByteCounts/*279*/);
                        if (tag279 == null)
                            throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt2092Len12());

                        // length of image data
                        int length = Convert.ToInt32(tag279.Data);
                        if (length <= 0)
                            throw new RawImageFileException(RawStreamState.Failure_UnknownImageSize);

                        byte[] imageData;

                        lock (Source.Stream)
                        {
                            Source.Position = offset;
                            imageData = new byte[length];
                            Source.ReadBytes(imageData);
                        }
                        using (MemoryStream dataStream = new MemoryStream(imageData))
                        using (JpegDecoder jpeginput = new JpegDecoder(dataStream))
                        {
                            // The strip is tagged as JPEG, but its bytes are checked; when they
                            // are not JPEG they are read as plain interleaved samples.
                            if (jpeginput.IsValidFormat(dataStream))
                            {
                                image = jpeginput.GetImage(0, progressDelegate);
                            }
                            else
                            {
                                // Width and height are required only on this fallback path.
                                TiffTag widthTag = ifdTags.Find(TiffTagId.ImageWidth/*256*/);
                                if (widthTag == null)
                                    throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt3124Len10());
                                int width = Convert.ToInt32(widthTag.Data);

                                TiffTag heightTag = ifdTags.Find(TiffTagId.ImageLength/*257*/);
                                if (heightTag == null)
                                    throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt3124Len10());
                                int height = Convert.ToInt32(heightTag.Data);

                                TiffTag stripTag = ifdTags.Find(TiffTagId.BitsPerSample/*258*/);
                                if (stripTag == null)
                                    throw new RawImageFileException(RawStreamState.Failure, StringTable.DecodeStringAt4254Len30());
                                // BitsPerSample holds one value per channel.
                                ushort[] tagArray = stripTag.Data as ushort[];

                                // The mean of the per-channel values is used: 16,16,16 gives 48/3
                                // = 16 and 8,8,8 gives 8, while 8,8,16 gives 32/3 = 10 in integer
                                // division and is rejected.
                                int bitsPerSample = 0;
                                foreach (ushort bits in tagArray)
                                    bitsPerSample += bits;
                                bitsPerSample /= tagArray.Length;

                                PixelFormat pixelFormat;
                                // 8 bits map to Bgr24 and 16 bits to Bgr48; any other depth is not
                                // supported.
                                switch (bitsPerSample)
                                {
                                    case 8:
                                        pixelFormat = PixelFormat.Bgr24;
                                        break;
                                    case 16:
                                        pixelFormat = PixelFormat.Bgr48;
                                        break;
                                    default:
                                        throw new RawImageFileException(RawStreamState.Failure_NotSupported);
                                }

                                // the strip must hold all rows of the image
                                long requiredRowLength = ((long)width * 3 * bitsPerSample) / 8;
                                // The row size is computed in long to avoid overflow: width 100 at
                                // 16 bits needs 600 bytes per row, so 50 rows need 30000 bytes
                                // from the strip.
                                if (width <= 0 || height <= 0 || requiredRowLength * height > imageData.Length)
                                    throw new RawImageFileException(RawStreamState.Failure_CorruptFile);

                                // The delegate is wrapped in a controller only when one was
                                // supplied.
                                IProgressController progressController = null;
                                if (progressDelegate != null)
                                    progressController = new ProgressControllerWithDelegates(null, progressDelegate);

                                image = new VintasoftImage(width, height, pixelFormat);
                                PixelManipulator pm = image.OpenPixelManipulator();
                                // Write-only lock, since every row is overwritten.
                                pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);

                                int copiedBytes = 0;

                                // Rows are taken as packed with no padding, for example 100 pixels
                                // at 16 bits gives 600 bytes.
                                int rowDataLength = (width * 3 * bitsPerSample) / 8;
                                if (progressController != null)
                                    progressController.StartSteps(height - 2);
                                for(int i=0; i<height; i++)
                                {
                                    if (progressController != null && !progressController.NextStep(this, true))
                                    {
                                        return null;
                                    }
                                    // Each row is copied from the next consecutive block of the
                                    // strip.
                                    pm.WriteRowDataUnsafe(i, imageData, copiedBytes, rowDataLength);
                                    copiedBytes += rowDataLength;
                                }

                                // Unlocked and closed with true once all rows are written.
                                pm.UnlockPixels();
                                image.ClosePixelManipulator(true);
                                if (progressController != null)
                                    progressController.Finish(this);
                            }
                        }
                    }

                    // Metadata is applied to either the JPEG or the copied preview.
                    m_metadataWriter.ApplyMetadata(image);

                    return image;
                }
            }

			throw new RawImageFileException(RawStreamState.Failure_NotSupported);
		}

		#endregion

		#region Protected

		/// <summary>
		/// Parses the page information.
		/// </summary>
		protected override void Parse()
		{
			// The color space is always set to RGB.
			colorSpaceType = RawColorSpaceType.RGB;

            // With no directories, the whole parsing block is skipped and only the size defaults
            // below run.
            if(m_tiffDocument.Pages.Count>0)
            {
                TiffPage mainPage = m_tiffDocument.Pages[0];
                if (mainPage != null)
                {
                    TiffTagCollection ifdTags = mainPage.IFD.Tags;
                    // The writer is created here, and every image method later relies on it.
                    m_metadataWriter = new MetadataWriter(ifdTags);

                    // parse resolution
                    TiffTag xResolutionTag = ifdTags.Find(TiffTagId.XResolution/*282*/);
                    TiffTag yResolutionTag = ifdTags.Find(TiffTagId.YResolution/*283*/);

                    // Both resolution tags are needed, and only their numerators are used.
                    if (xResolutionTag != null && yResolutionTag != null)
                    {
                        // get XResolution and YResolution
                        float hr = Convert.ToSingle(((TiffRational)xResolutionTag.Data).Numerator);
                        float vr = Convert.ToSingle(((TiffRational)yResolutionTag.Data).Numerator);

                        // assign resolutions
                        if (hr != 0 && vr != 0)
                        {
                            // A zero numerator keeps the resolution unset so the default below
                            // applies.
                            resolutionValue = new Resolution(hr, vr);
                            hasResolutionFlag = true;
                        }
                    }

                    TiffTag makerTag = ifdTags.Find(TiffTagId.Make/*271*/);
                    TiffTag modelTag = ifdTags.Find(TiffTagId.Model/*272*/);

                    // Make and model are both required; a missing tag throws with the message key
                    // shown.
                    if (makerTag == null)
                        throw new NullReferenceException(RawFormatKeys.SoftwareTag);

                    if (modelTag == null)
                        throw new NullReferenceException(RawFormatKeys.DateTag);

                    // Maker and model are normalized first, and the normalized pair selects the
                    // camera profile.
                    m_sMaker = SupportedCameras.GetCorrectCameraLabel(makerTag.Data.ToString());
                    m_sModel = SupportedCameras.GetCorrectCameraModel(modelTag.Data.ToString());
                    m_cameraProfile = SupportedCameras.GetCorrectCameraModel(m_sMaker, m_sModel);
                }

                // parse image size from the header of raw image data
                if (m_tiffDocument.Pages.Count > 3)
                {
                    // Image size comes from the raw header of the fourth directory's strip, not
                    // from TIFF width tags.
                    TiffPage rawPage = m_tiffDocument.Pages[3];
                    if (rawPage != null)
                    {
                        TiffTagCollection tags = rawPage.IFD.Tags;
                        if (tags != null)
                        {
                            TiffTag tag = tags.Find(TiffTagId.StripOffsets/*273*/);

                            if (tag == null)
                                throw new NullReferenceException(RawFormatKeys.ModelTag);

                            // it is the beginning of the raw image
                            int offset = Convert.ToInt32(tag.Data);

                            // Seeks the source to the strip start so RawHeaderReader reads the
                            // header there.
                            Source.Position = offset;
                            RawHeaderReader buf = new RawHeaderReader(Source);

                            // Precision and component count are kept for SourceBitsPerPixel.
                            m_iColorDepth = buf.GetPrecision();
                            m_iColorBands = buf.GetComponentCount();
                            // For precision other than 15, width is header width times component
                            // count (2000 with 2 components gives 4000), then corrected by the
                            // profile; precision 15 keeps the header values unchanged.
                            if (buf.GetPrecision() != 15)
                            {
                                imageWidth = buf.GetWidth() * buf.GetComponentCount();
                                imageHeight = buf.GetHeight();
                                if (m_cameraProfile != null)
                                {
                                    m_cameraProfile.GetCorrectSize(ref imageHeight, ref imageWidth, true);
                                }
                            }
                            else
                            {
                                imageWidth = buf.GetWidth();
                                imageHeight = buf.GetHeight();
                            }
                        }
                    }
                }
            }

            // validate image size
			if (resolutionValue == Resolution.Empty)
				resolutionValue = Resolution.ScreenResolution;

            // Any -1 left in height or width becomes 0, so the size built below has no negative
            // dimension.
            if (imageHeight == -1)
                imageHeight = 0;

            if (imageWidth == -1)
                imageWidth = 0;

            // imageSize is fixed here from the current fields, before the metadata writer runs.
            imageSize = new Size(imageWidth, imageHeight);
            // defaultResolution is a separate copy taken before GetSize may change
            // resolutionValue.
            defaultResolution = new Resolution(resolutionValue.Horizontal, resolutionValue.Vertical);

            // Passes width, height and resolution by reference so the metadata writer can adjust
            // the fields; imageSize and defaultResolution were already built.
            m_metadataWriter.GetSize(ref imageWidth, ref imageHeight, ref resolutionValue);
		}

        /// <summary>
        /// Calculates the camera multipliers.
        /// </summary>
        /// <param name="exifTags">Maker note tags of the file.</param>
        /// <returns>Camera multipliers.</returns>
        private ushort[] CalculateCamMul(TiffTagCollection exifTags)
        {
            // Four zeros are returned when the tag is missing or holds bytes.
            ushort[] cam_mul = new ushort[4];

            // Reads the maker note tag numbered 16385.
            TiffTag tag = exifTags.Find(16385);
            if (tag == null)
                return cam_mul;

            int num = 0;
            // Count >> 3 equals 164 for counts 1312 through 1319, which pick start index 112;
            // every other count picks 78.
            if (tag.Count >> 3 == 164L)
            {
                num = 112;
            }
            else
            {
                num = 78;
            }

            // Byte-typed data cannot be read as ushort values, so the zero multipliers are
            // returned.
            if (tag.Type == TiffTagDataType.Byte || tag.Data is byte[])
                return cam_mul;

            ushort[] list = (ushort[])tag.Data;
            // Copies four consecutive values starting at the chosen index.
            for (int i = 0; i < 4; i++)
                cam_mul[i] = list[num + i];

            // Reorders in place: source values a, b, c, d become a, b, d, b.
            cam_mul[2] = cam_mul[3];
            cam_mul[3] = cam_mul[1];

            return cam_mul;
        }

		#endregion

		#endregion
	}
}
