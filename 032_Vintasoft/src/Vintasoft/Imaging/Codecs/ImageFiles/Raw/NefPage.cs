/*
 * Turns a NEF camera raw file, already opened as a TIFF file, into a 48-bit BGR image, and also
 * yields its embedded thumbnail and JPEG preview. Parse runs from the constructor, and again from
 * GetImage if needed, and stores the maker note, orientation, raw sub-IFD, bit depth, color
 * layout, size, camera profile and resolution in fields. GetImage then reads each strip from the
 * shared source stream under a lock and unpacks or decompresses it to 16-bit samples. It runs
 * those samples through a decoder and a color corrector, writes rows into the locked bitmap, and
 * finally applies orientation.
 */
namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw
{
    using System;
    using System.IO;
    using System.Drawing;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs;
    using Vintasoft.Imaging.Codecs.ImageFiles;
    using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
    using Vintasoft.Imaging.Codecs.Decoders;
    using Vintasoft.Imaging.ImageProcessing.Transforms;
    using Vintasoft.Imaging.Utils;

    using RawInternal;

    /// <summary>
    /// Represents a page of the NEF file.
    /// </summary>
    public sealed class NefPage : RawImagePageBase
    {
        
        #region Fields

        #region Private

        /// <summary>
        /// Compression code of the NEF compressed raw data.
        /// </summary>
        const int NefCompression = 34713;

        /// <summary>
        /// Underlying TIFF file.
        /// </summary>
        TiffFile file;

        /// <summary>
        /// TIFF IFD of raw image data.
        /// </summary>
        TiffImageFileDirectory thumbIFD;

        /// <summary>
        /// Camera profile.
        /// </summary>
        CameraProfile cameraProfile;

        /// <summary>
        /// Image orientation.
        /// </summary>
        MetadataWriter orientation;

        /// <summary>
        /// Makernote data.
        /// </summary>
        MakerNoteReader makerNoteData;

        /// <summary>
        /// Specifies that the page has been parsed.
        /// </summary>
        bool isParsed = false;

        /// <summary>
        /// Width of raw image, in pixels.
        /// </summary>
        int rawWidth;

        /// <summary>
        /// Specifies that "OrientationData" is used for image orientation detection.
        /// </summary>
        bool orientationDataFound = false;

        /// <summary>
        /// The row offset.
        /// </summary>
        int rowOffset;

        /// <summary>
        /// Gets the camera's maker.
        /// </summary>
        string maker = string.Empty;

        /// <summary>
        /// Gets the camera's model.
        /// </summary>
        string model = string.Empty;

        /// <summary>
        /// Gets the bits per sample.
        /// </summary>
        int sourceBitsPerSample = 16;
        #endregion

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NefPage"/> class.
        /// </summary>
        internal NefPage(ImageFileSource source, TiffFile tiffFile)
            : base(source, 0)
        {
            // Must be set before Parse, which reads the first page and its sub-IFDs from this
            // file.
            this.file = tiffFile;

            // parse the image file page
            Parse();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the camera's maker (name of manufacturer).
        /// </summary>
        public override string Maker
        {
            get
            {
                return maker;
            }
        }

        /// <summary>
        /// Gets the camera's model.
        /// </summary>
        public override string Model
        {
            get
            {
                return model;
            }
        }

        /// <summary>
        /// Gets the source image bits per pixel.
        /// </summary>
        public override int SourceBitsPerPixel
        {
            get
            {
                // Three samples per pixel at the sensor bit depth, so a 12-bit file reports 36 and
                // the default of 16 reports 48.
                return sourceBitsPerSample * 3;
            }
        }

        /// <summary>
        /// Gets or sets the row offset.
        /// </summary>
        internal int RowOffset
        {
            get
            {
                return this.rowOffset;
            }
            set
            {
                this.rowOffset = value;
            }
        }

        #endregion



        #region Methods

        #region Internal

		#region GetRawData

		internal override object GetRawMetadata()
		{
			// Exposes the whole IFD collection of the underlying TIFF file rather than any parsed
			// form of it.
			return this.file.ImageFileDirectories;
		}

		#endregion
		
		#endregion

		#region Protected

		/// <summary>
        /// Returns a copy of image.
        /// </summary>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="progressController">The progress controller for jobs which are started/stopped.</param>
        /// <returns>A copy of image.</returns>
        public override VintasoftImage GetImage(DecodingSettings decodingSettings, IProgressController progressController)
        {
			VintasoftImage bmp = null;

            // Parse already ran in the constructor, so this repeats it only if that run never set
            // the flag.
            if (!this.isParsed)
                this.Parse();

            TiffPage page = this.file.Pages[0];

            if (page == null)
                return null;

            // thumbIFD is the sub-IFD with NewSubFileType 0 that Parse picked; without it there is
            // no raw data to decode.
            if (this.thumbIFD == null)
                return null;

            // When the text of maker note tag 4 matches the string that GetCompression tests,
            // Packbits is returned and the strip loop takes its Packbits branch; GetCFAPattern
            // applies the same test to set isJpeg.
            TiffCompression tiffCompression = GetCompression(this.thumbIFD, this.makerNoteData);

            byte[] CFAPatern = null;
            bool isJpeg = false;

            // get the color filter array pattern
            GetCFAPattern(this.thumbIFD, this.makerNoteData, this.file.Format, out CFAPatern, out isJpeg);

            // Starts from the camera profile's black level. For models whose name contains both
            // decoded strings, a level of 0 is raised to 255 when the Exif ISO speed is 400 or
            // more.
            ushort blackSubtract = this.cameraProfile.GetBlackLevel();

            if (this.model.Contains(StringTable.DecodeStringAt1358Len14()) &&
                this.model.Contains(StringTable.DecodeStringAt1374Len4()) &&
                blackSubtract < 1)
            {
                // ISO speed ratings
                TiffTag exposureTag = page.IFD.ExifTags.Find(34855);
                short isoSpeedRatings = Convert.ToInt16(exposureTag.Data);

                if (isoSpeedRatings >= 400)
                    blackSubtract = 255;
            }

            // One value for each of the four positions of the 2x2 color filter pattern.
            ushort[] blackLevelSubtract = new ushort[] { blackSubtract, blackSubtract, blackSubtract, blackSubtract };
            // For this model, the same one Parse treats as RGB without reading a CFA tag, the
            // pattern is forced to 0,1,1,2, which in TIFF/EP CFA codes means red, green, green,
            // blue.
            if (model == StringTable.DecodeRgbModelName())
            {
                CFAPatern[0] = 0;
                CFAPatern[1] = 1;
                CFAPatern[2] = 1;
                CFAPatern[3] = 2;
            }

            // Strip offsets, byte counts and rows per strip are all required; a missing tag throws
            // before any pixels are allocated.
            TiffTag stripOffsetsTag = thumbIFD.Tags.Find(TiffTagId.StripOffsets);
            if (stripOffsetsTag == null)
                throw new NullReferenceException(ErrorMessages.OffsetsTagNotFound);

            TiffTag stripByteCountsTag = thumbIFD.Tags.Find(TiffTagId.StripByteCounts);
            if (stripByteCountsTag == null)
                throw new NullReferenceException(ErrorMessages.ByteCountsTagNotFound);

            // When the profile reports interleaving, each strip is read half by half below instead
            // of in one read.
            bool isStripInNefFile = this.cameraProfile.IsInterleaved();

            TiffTag rowsPerStripTag = thumbIFD.Tags.Find(TiffTagId.RowsPerStrip);
            if (rowsPerStripTag == null)
                throw new NullReferenceException(ErrorMessages.RowsPerStripTagNotFound);

            int rowsPerStrip = Convert.ToInt32(rowsPerStripTag.Data);

            ushort[] rawDataBuffer = null;
            byte[] rawData = null;

            uint[] stripOffsets;
            uint[] stripByteCounts;

            // A tag with one value holds a single uint rather than an array, so both cases are
            // normalized to arrays here.
            if (stripOffsetsTag.Count > 1)
            {
                stripOffsets = (uint[])stripOffsetsTag.Data;
                stripByteCounts = (uint[])stripByteCountsTag.Data;
            }
            else
            {
                stripOffsets = new [] { (uint)stripOffsetsTag.Data };
                stripByteCounts = new[] { (uint)stripByteCountsTag.Data };
            }

            // Bytes in one row, taken from the first strip: 12000 bytes over 4 rows per strip
            // gives 3000. Each strip's row count is later found by dividing its byte count by this
            // value.
            int stripRows = (int)(stripByteCounts[0] / rowsPerStrip);
            int stripRowIndex = 0;
            if (tiffCompression == (TiffCompression)NefCompression)
                rawDataBuffer = new ushort[stripByteCounts[0]];

            // Every strip is read into this one buffer, which is sized by the first strip, so
            // later strips must be no larger than it.
            rawData = new byte[stripByteCounts[0]];
            // The bitmap uses the imageSize captured in Parse before orientation adjustment; its
            // pixels stay locked for writing until the finally block.
            bmp = new VintasoftImage(imageSize.Width, imageSize.Height, PixelFormat.Bgr48);
            PixelManipulator pixelAccessor = bmp.OpenPixelManipulator();

            pixelAccessor.LockPixels(new Rectangle(0, 0, imageSize.Width, imageSize.Height), BitmapLockMode.ReadWrite);

			try
            {
                int destinationStripIndex = 0;
                byte[] newOrder = null;

                // The quotient is rows per strip. When it is odd, every odd-numbered strip starts
                // on an odd image row and needs the two rows of the 2x2 pattern swapped; with 3
                // rows per strip, strip 1 starts at row 3.
                if (((stripByteCounts[0] / stripRows) % 2) != 0)
                {
                    newOrder = new byte[]
                    {
                        CFAPatern[2], CFAPatern[3], CFAPatern[0], CFAPatern[1]
                    };
                }

                byte[] rowData = null;
                byte[] patternTemp = CFAPatern;
                int processedRows = 0;
                // The converter holds the pattern, black level, white balance and each strip's
                // decoded data; the corrector created below is refreshed from it through Update.
                DemosaicContext converter = new DemosaicContext(this.cameraProfile, patternTemp, GetInterpolationMethod(decodingSettings), this.sourceBitsPerSample, blackLevelSubtract);

                ColorDecoder rawImageConverter = DecoderFactory.CreateDecoder(
                    this, 
                    this.makerNoteData.GetTags(), 
                    this.file.Format, 
                    converter, 
                    decodingSettings);

                // Passes the JPEG flag and then the maker note's lossless flag; both calls are
                // skipped when the decoder is null.
                ConverterSettingsTarget settingsTarget = rawImageConverter;
                if (settingsTarget != null)
                {
                    settingsTarget.SetOption(isJpeg);
                    settingsTarget.SetOption(this.makerNoteData.IsLossless());
                }

                ColorCorrector preRawProcessor = ColorCorrectorFactory.Create(converter, progressController, this);

                if (progressController != null)
                {
                    // Two stages per strip, one before reading and one before color processing,
                    // plus one for the final write, so three strips give 7 stages.
                    progressController.Start(stripOffsets.Length * 2 + 1);
                }

                for (int stripOffsetIndex = 0; stripOffsetIndex < stripOffsets.Length; ++stripOffsetIndex)
                {
                    // A false NextStage ends decoding with null; returning from inside the try
                    // still runs the finally block.
                    if (progressController != null && !progressController.NextStage(this, true))
                        return null;

                    // Row count of this strip: with 3000 bytes per row, a 9000-byte strip has 3
                    // rows.
                    stripRowIndex = (int)stripByteCounts[stripOffsetIndex] / stripRows;

                    // Interleaved strips keep even rows in the first half of the strip and odd
                    // rows in the second half; the loop below puts them back in image order inside
                    // rawData.
                    if (isStripInNefFile)
                    {
                        long offsetDelta = (long)Math.Round(stripByteCounts[stripOffsetIndex] / 2d);
                        long offsetAddress = stripOffsets[stripOffsetIndex];

                        // The lock keeps each position change and its read together on the source
                        // stream, which the preview path also reads under the same lock.
                        lock (this.Source.Stream)
                        {
                            int b = 0;
                            // Trace: a 4000-byte strip with 1000-byte rows gives a delta of 2000,
                            // so rows 0, 1, 2 and 3 come from strip offsets 0, 2000, 1000 and
                            // 3000. The inner break stops cleanly when the row count is odd.
                            while (b < stripRowIndex)
                            {
                                this.Source.Position = offsetAddress;
                                this.Source.ReadBytes(rawData, b++ * stripRows, stripRows);

                                if (b >= stripRowIndex)
                                    break;

                                this.Source.Position = offsetAddress + offsetDelta;
                                this.Source.ReadBytes(rawData, b++ * stripRows, stripRows);

                                offsetAddress += stripRows;
                            }
                        }
                    }
                    else
                    {
                        lock (this.Source.Stream)
                        {
                            this.Source.Position = stripOffsets[stripOffsetIndex];
                            this.Source.ReadBytes(rawData, 0, (int)stripByteCounts[stripOffsetIndex]);
                        }
                    }
                    // The last strip takes every row still missing from imageSize.Height, which
                    // can differ from its byte-derived count once the camera profile has adjusted
                    // the size.
                    if (stripOffsetIndex == stripOffsets.Length - 1)  
                    {
                        stripRowIndex = imageSize.Height - processedRows;
                    }
                    if (newOrder != null)
                    {
                        // Even strips use the file's pattern and odd strips use the row-swapped
                        // one; Update pushes the change into the corrector before this strip is
                        // processed.
                        if (stripOffsetIndex % 2 == 0)
                        {
                            converter.SetPattern(CFAPatern);
                        }
                        else
                        {
                            converter.SetPattern(newOrder);
                        }
                        preRawProcessor.Update(converter);
                    }
                
                    // NEF compression goes to the lossless JPEG decoder. Packbits data is either
                    // plain 16-bit big-endian words or is handed to the CrwDecoder.
                    if (tiffCompression == (TiffCompression)NefCompression || tiffCompression == TiffCompression.Packbits)
                    {
                        if (tiffCompression == (TiffCompression)NefCompression)
                        {
                            LosslessJpegDecoder decoder = new LosslessJpegDecoder();
                            rawDataBuffer = decoder.Decode(rawData, file.Format, sourceBitsPerSample, this.makerNoteData, rawWidth, stripRowIndex, progressController, this);
                        }
                        else
                        {
                            // Exactly two bytes per sample means plain big-endian words, each
                            // shifted right by 4, so bytes 0x12 0x34 become 0x1234 >> 4 = 0x123.
                            if (rawWidth * stripRowIndex * 2 == rawData.Length)
                            {
                                rawDataBuffer = new ushort[rawWidth * stripRowIndex];

                                for (int i = 0, j = 0; i < rawData.Length; i += 2)
                                {
                                    rawDataBuffer[j++] = (ushort)(((rawData[i] << 8) | rawData[i + 1]) >> 4);
                                }
                            }
                            else
                            {
                                CrwDecoder decoder = new CrwDecoder();
                                rawDataBuffer = decoder.Decompress(rawData, rawWidth, stripRowIndex, sourceBitsPerSample, imageSize.Width, 32, progressController, this);
                            }    
                        }
                    }
                    else
                    {                     
                        // Uncompressed data: 12-bit samples are packed two to every three bytes,
                        // and 14-bit samples are stored as two big-endian bytes each.
                        bool isModelD4 = model == StringTable.DecodePaddedModelName();
                        
                        // With 12 bits, three bytes give two samples, so 9000 bytes give 6000
                        // samples; any other depth is counted at two bytes per sample.
                        int newLength = (int)(rawData.Length / (sourceBitsPerSample == 12 ? 1.5 : 2));
                        rawDataBuffer = new ushort[newLength];

                        int i24Bit = 0;
                        bool sbitsFor12Toggle = true;
                        int s16Bit = 0;

                        for (int i = 0; i < rawDataBuffer.Length && i24Bit < rawData.Length; i++)
                        {
                            switch (sourceBitsPerSample)
                            {
                                case 12: // 12 bits
                                    // Trace for bytes AB CD EF: the first sample is 0xAB << 4 |
                                    // 0xC = 0xABC and advances one byte; the second is 0xD << 8 |
                                    // 0xEF = 0xDEF and advances two more.
                                    if (sbitsFor12Toggle)
                                    {
                                        s16Bit = (rawData[i24Bit] << 4) | (rawData[i24Bit + 1] >> 4);
                                        i24Bit += 1;
                                    }
                                    else
                                    {
                                        s16Bit = ((rawData[i24Bit] & 15) << 8) | rawData[i24Bit + 1];
                                        i24Bit += 2;
                                    }
                                    sbitsFor12Toggle = !sbitsFor12Toggle;
                                  
                                    break;

                                case 14: // 14 bits
                                    s16Bit = (rawData[i24Bit] << 8) | rawData[i24Bit + 1];
                                    i24Bit += 2;
                                    break;
                            }
                            // For the model matched by isModelD4, one extra byte is skipped after
                            // samples 9, 19, 29 and so on, that is after every ten samples.
                            if (isModelD4 && ((i % 10) == 9))
                            {
                                i24Bit++;
                            }

                            rawDataBuffer[i] = (ushort)s16Bit;
                        }
                    }
                  
                    if (progressController != null && progressController.IsCanceled)
                        return null;

                    // The decoder turns this strip's samples, laid out rawWidth wide, into data of
                    // the image width and this strip's row count, which the converter then keeps
                    // for the corrector.
                    converter.SetRawData(rawImageConverter.Decode(rawDataBuffer, rawWidth, new Size(imageSize.Width, stripRowIndex)));
                    
                    // Only with automatic white balance and an even row count: for RCCB and BCCR
                    // patterns, the corrector's first and third multipliers are swapped before
                    // being handed to the converter.
                    if (this.WhiteBalanceMethod == WhiteBalanceMethod.Auto && (stripRowIndex % 2) == 0)
                    {
                        if (converter.GetPatternId() == RawSignatureId.RccbPattern || converter.GetPatternId() == RawSignatureId.BccrPattern)
                        {
                            double[] wb = preRawProcessor.GetWhiteBalance().GetMultipliers();
                            double temp = wb[0];
                            wb[0] = wb[2];
                            wb[2] = temp;
                            converter.SetWhiteBalance(wb);
                        }
                    }

                    // Refreshes the corrector from the converter, which now holds this strip's
                    // data and any swapped white balance.
                    preRawProcessor.Update(converter);

                    if (progressController != null && !progressController.NextStage(this, true))
                        return null;

                    rowData = preRawProcessor.Process(rawDataBuffer, rawWidth, imageSize.Width, stripRowIndex);
                    if (progressController != null && progressController.IsCanceled)
                        return null;
		           
                    // processedRows feeds the row count of the last strip, while
                    // destinationStripIndex is the bitmap row where the next strip's data is
                    // written.
                    processedRows += stripRowIndex;

                    pixelAccessor.WriteRowDataUnsafe(destinationStripIndex, rowData, 0, rowData.Length);

                    destinationStripIndex += stripRowIndex;
                }

                if (progressController != null && !progressController.NextStage(this, true))
                    return null;

                // After all strips are written, one pass over the whole locked bitmap, counted as
                // the last progress stage.
                PixelWriter imageConverter = new PixelWriter();
                imageConverter.Write(pixelAccessor, bmp.PixelFormat, bmp.Height, bmp.Width, progressController, this);
			}
			finally
			{
				// Runs on every exit from the try, including the early null returns, so the bitmap
				// is unlocked; a canceled run also disposes the bitmap.
				pixelAccessor.UnlockPixels();
                bmp.ClosePixelManipulator(true);
                    
                if (progressController != null && progressController.IsCanceled)
                {
                    bmp.Dispose();
                    bmp = null;
                }
			}

            if (progressController != null && progressController.IsCanceled)
                return null;

            // defaultResolution is the resolution captured in Parse before orientation could
            // adjust it.
            if (bmp != null)
                bmp.Resolution = defaultResolution;

            // Unlike the thumbnail and preview, the raw image is rotated whether orientation came
            // from the maker note record or from the main IFD tags.
            orientation.Apply(bmp);

            if (progressController != null)
            {
                progressController.Finish(this);
            }

            return bmp;
        }

        /// <summary>
        /// Returns a copy of image thumbnail.
        /// </summary>
        /// <param name="progressDelegate">The progress delegate.</param>
        /// <returns>A copy of image thumbnail.</returns>
        public override VintasoftImage GetThumbnailImage(EventHandler<ProgressEventArgs> progressDelegate)
        {
            // The thumbnail is the first TIFF page as decoded by the TIFF codec.
            TiffPage page = this.file.Pages[0];
            if (page == null)
                return null;

            VintasoftImage bitmap = page.GetImage(progressDelegate);

            // Rotated only when the maker note had no orientation record, which means orientation
            // was built from the main IFD tags.
            if (!this.orientationDataFound)
                this.orientation.Apply(bitmap);

            return bitmap;
        }

        /// <summary>
        /// Returns a copy of image preview.
        /// </summary>
        /// <param name="progressDelegate">The progress delegate.</param>
        /// <returns>A copy of image preview.</returns>
        public override VintasoftImage GetPreviewImage(EventHandler<ProgressEventArgs> progressDelegate)
        {
            VintasoftImage image = null;

            // Get first page of NEF file
            TiffPage page = this.file.Pages[0];
            if (page == null)
                return null;

            // Get SubIfds 
            TiffTag subIfdOffset = page.IFD.Tags.Find(TiffTagId.SubIFDs);
            if (subIfdOffset == null)
                return null;

            // Find preview
            TiffImageFileDirectory subTiffIfd = null;
            TiffTag newSubfileTypeTag;
            // Takes the first sub-IFD whose NewSubFileType is 1; Parse picks the raw image from
            // the same list using the value 0.
            foreach (TiffImageFileDirectory subIfd in (TiffImageFileDirectory[])subIfdOffset.Data)
            {
                newSubfileTypeTag = subIfd.Tags.Find(TiffTagId.NewSubFileType);
                if (newSubfileTypeTag != null)
                {
                    if (Convert.ToInt64(newSubfileTypeTag.Data) == 1) // preview
                    {
                        subTiffIfd = subIfd;
                        break;
                    }
                }
            }

            if (subTiffIfd == null)
                return null;

            // Get offset to JPEG 
            TiffTag jpegOffesetTag = subTiffIfd.Tags.Find(TiffTagId.JPEGInterchangeFormat);
            // Once a preview sub-IFD exists, its JPEG offset and length tags are required, and a
            // missing one throws instead of returning null.
            if (jpegOffesetTag == null)
               throw new NullReferenceException(ErrorMessages.OffsetsTagNotFound);

            // Get jpeg stream offset
            long jpegOffset = Convert.ToInt64(jpegOffesetTag.Data);

            // Get jpeg stream length
            TiffTag jpegByteCounts = subTiffIfd.Tags.Find(TiffTagId.JPEGInterchangeFormatLength);
            if (jpegByteCounts == null)
              throw new NullReferenceException(ErrorMessages.ByteCountsTagNotFound);

            int jpegLength = Convert.ToInt32(jpegByteCounts.Data);

            // Read jpeg stream
            byte[] jpegData;
            // Setting the position and reading must not interleave with other readers of the
            // shared source stream.
            lock (this.Source.Stream)
            {
                jpegData = new byte[jpegLength];

                this.Source.Position = jpegOffset;
                this.Source.ReadBytes(jpegData);
            }

            // Decodes page 0 of the in-memory JPEG; the stream and the decoder are both disposed
            // afterwards.
            using (MemoryStream stream = new MemoryStream(jpegData))
            {
                // Decompress jpeg and get image
                using (JpegDecoder decoder = new JpegDecoder(stream))
                    image = decoder.GetImage(0, progressDelegate);
            }

            // adjust the orientation
            if (!this.orientationDataFound)
                this.orientation.Apply(image);

            return image;
        }

        /// <summary>
        /// Parses the image file page.
        /// </summary>
        protected override void Parse()
        {
            // Get first page of NEF file
            TiffPage page = this.file.Pages[0];

            // With no first page, every tag read is skipped and only the defaults below are
            // applied.
            if (page != null)
            {
                // Get main Exif tags
                TiffTagCollection mainExifTags = page.IFD.Tags;

                // The maker note is required: its tags supply orientation data here and, in
                // GetImage, the compression test, pattern flag and decoder inputs.
                TiffTag makerNoteTag = this.file.Pages[0].IFD.ExifTags.Find(ExifTagId.MakerNote);
                if (makerNoteTag == null)
                    throw new NullReferenceException(ErrorMessages.MakerNoteTagNotFound);

                makerNoteData = new MakerNoteReader((byte[])makerNoteTag.Data, this.file.Format);

                // Reset so that a repeated Parse detects orientation afresh.
                orientation = null;

                // Find orientation data in maker note
                TiffTag orientationDataTag = makerNoteData.GetTags().Find(3585);
                if (orientationDataTag != null)
                {
                    byte[] orientationData = orientationDataTag.Data as byte[];
                    int recordId = 0;
                    int recordSize = 0;
                    // Records start at byte 22, and each needs 24 readable bytes: a 32-bit id at
                    // its start, a 32-bit size at +18 (minus 4 gives recordSize) and, for the
                    // wanted id, a 16-bit angle at +22.
                    if (orientationData.Length > 44)
                    {
                        int recordOffset = 22;
                        while (recordOffset + 24 <= orientationData.Length)
                        {
                            recordId = ReadInt32(orientationData, recordOffset);
                            recordSize = ReadInt32(orientationData, recordOffset + 18) - 4;
                            if (recordId == 1990472199)
                            {
                                int angle = ReadUInt16(orientationData, recordOffset + 22);
                                // Only 90 and 270 produce a rotation. Any other angle leaves
                                // orientation null yet marks the data as found, and the fallback
                                // below then builds it from the main IFD and clears the flag.
                                if (angle == 90)
                                    orientation = new MetadataWriter(ImageRotateFlipType.Rotate90FlipNone);
                                else if (angle == 270)
                                    orientation = new MetadataWriter(ImageRotateFlipType.Rotate270FlipNone);
                                orientationDataFound = true;
                                break;
                            }
                            // The next record starts 22 + recordSize bytes on, so a size field of
                            // 30 gives recordSize 26 and a step of 48. A step of zero or less, or
                            // one past the data's end, stops the walk.
                            if (recordSize <= -22 || recordSize > orientationData.Length - recordOffset - 22)
                                break;
                            recordOffset += 22 + recordSize;
                        }
                    }
                }

                // Falls back to the orientation held in the main IFD tags.
                if (orientation == null)
                {
                    orientation = new MetadataWriter(mainExifTags);
                    orientationDataFound = false;
                }

                // Find 330 tag - subIFD
                TiffTag subIfdOffset = mainExifTags.Find(TiffTagId.SubIFDs);
                if (subIfdOffset == null)
                    throw new NullReferenceException(ErrorMessages.SubIfdsTagNotFound);

                // Get subifd 
                TiffImageFileDirectory[] subTiffImageFileDirectories = subIfdOffset.Data as TiffImageFileDirectory[];

                TiffTag newSubfileTypeTag;
                // The first sub-IFD with NewSubFileType 0 holds the raw image; if none matches,
                // thumbIFD stays null.
                foreach (TiffImageFileDirectory subTiffImageFileDirectory in subTiffImageFileDirectories)
                {
                    newSubfileTypeTag = subTiffImageFileDirectory.Tags.Find(TiffTagId.NewSubFileType);
                    if (newSubfileTypeTag != null)
                    {
                        if (Convert.ToInt64(newSubfileTypeTag.Data) == 0)   // Raw image data
                        {
                            thumbIFD = subTiffImageFileDirectory;
                            break;
                        }
                    }
                }

                if (thumbIFD != null)
                {
                    // bits per sample
                    TiffTag bitsPerSample = thumbIFD.Tags.Find(TiffTagId.BitsPerSample);
                    if (bitsPerSample == null)
                        throw new NullReferenceException(ErrorMessages.BitsPerSampleTagNotFound);

                    // Replaces the default of 16 that SourceBitsPerPixel and the unpacking code
                    // rely on.
                    sourceBitsPerSample = Convert.ToInt32(bitsPerSample.Data);
                }

                // model of the camera, needed for color space detection
                TiffTag earlyModelTag = mainExifTags.Find(TiffTagId.Model);
                if (earlyModelTag != null)
                    this.model = SupportedCameras.GetNormalizedModel(earlyModelTag.Data.ToString());

                // Get color space
                TiffTag colorSpace;
                // This model is taken as RGB without reading a CFA pattern; every other model is
                // classed as CMYK or RGB from its pattern's colors.
                if (model == StringTable.DecodeRgbModelName())
                {
                    colorSpaceType = RawColorSpaceType.RGB;
                }
                else
                {
                    // CFA pattern
                    colorSpace = thumbIFD.Tags.Find(33422);
                    if (colorSpace == null)
                        throw new NullReferenceException(ErrorMessages.CfaPatternTagNotFound);

                    byte[] arrColors = (byte[])colorSpace.Data;

                    colorSpaceType = DemosaicContext.IsCmykPattern(arrColors) ? RawColorSpaceType.CMYK : RawColorSpaceType.RGB;
                }

                // image width
                TiffTag imageWidthTag = thumbIFD.Tags.Find(TiffTagId.ImageWidth);
                if (imageWidthTag == null)
                    throw new NullReferenceException(ErrorMessages.ImageWidthTagNotFound);

                this.imageWidth = Convert.ToInt32(imageWidthTag.Data);
                // rawWidth keeps the stored row width used to unpack samples, while imageWidth may
                // be changed by the camera profile below.
                rawWidth = this.imageWidth;

                // height of image
                TiffTag imageHeightTag = thumbIFD.Tags.Find(TiffTagId.ImageLength);
                if (imageHeightTag == null)
                    throw new NullReferenceException(ErrorMessages.ImageHeightTagNotFound);

                this.imageHeight = Convert.ToInt32(imageHeightTag.Data);

                // image Exif tags - camera maker
                TiffTag make = page.IFD.Tags.Find(TiffTagId.Make);

                if (make == null)
                    throw new NullReferenceException(ErrorMessages.MakeTagNotFound);

                maker = make.Data.ToString();

                maker = SupportedCameras.GetNormalizedMaker(maker);

                // image Exif tags - model of the camera
                TiffTag modelTag = page.IFD.Tags.Find(TiffTagId.Model);

                if (modelTag == null)
                    throw new NullReferenceException(ErrorMessages.ModelTagNotFound);

                // Overwrites the early model value; unlike the early read, a missing tag here
                // throws.
                this.model = SupportedCameras.GetNormalizedModel(modelTag.Data.ToString());

                // The profile chosen by normalized maker and model supplies the black level, the
                // interleaving flag and the size adjustment used by GetImage.
                this.cameraProfile = SupportedCameras.GetCameraProfile(maker, this.model);
                
                this.cameraProfile.AdjustImageSize(ref this.imageHeight, ref this.imageWidth);

                TiffTag xTag = thumbIFD.Tags.Find(TiffTagId.XResolution);
                TiffTag yTag = thumbIFD.Tags.Find(TiffTagId.YResolution);

                // Only the numerators are read, so 300/1 gives 300; if either tag is missing, the
                // screen resolution default below applies.
                if (xTag != null && yTag != null)
                {
                    float x = Convert.ToSingle(((TiffRational)xTag.Data).Numerator);
                    float y = Convert.ToSingle(((TiffRational)yTag.Data).Numerator);

                    resolutionValue = new Resolution(x, y);
                    this.hasResolutionFlag = true;
                }
            }

            // Also reached when the first page is null; an empty resolution becomes the screen
            // resolution, and a dimension still at -1 becomes 0.
            if (resolutionValue == Resolution.Empty)
            {
                resolutionValue = Resolution.ScreenResolution;
            }

            if (imageHeight == -1)
            {
                imageHeight = 0;
            }

            if (imageWidth == -1)
            {
                imageWidth = 0;
            }

            // The order below matters: imageSize and defaultResolution are captured before
            // orientation.AdjustSize can change imageWidth, imageHeight and resolutionValue, so
            // GetImage builds an unrotated bitmap and rotates it at the end.
            isParsed = true;

            // init image size
            this.imageSize = new Size(imageWidth, imageHeight);

            // init resolution
            defaultResolution = new Resolution(resolutionValue.Horizontal, resolutionValue.Vertical);

            // adjust image sizes
            orientation.AdjustSize(ref imageWidth, ref imageHeight, ref resolutionValue);
        }

        #endregion

        #region Private

		int ReadUInt16(byte[] data, int offset)
		{
			// Little-endian, so the bytes 0x5A 0x00 read as 90.
			return (data[offset]) | (data[offset + 1] << 8);
		}
		int ReadInt32(byte[] data, int offset)
		{
			// Low half first, so the bytes 01 00 02 00 give 0x00020001.
			return ReadUInt16(data, offset) |
			  (ReadUInt16(data, offset + 2) << 16);
		}

		#region GetCFAPattern

		/// <summary>
        /// Returns the color filter array pattern.
        /// </summary>
        private void GetCFAPattern(TiffImageFileDirectory thumbIFD, MakerNoteReader makerNote, TiffFileFormat format, out byte[] patern, out bool isJpeg)
        {
            // The text of maker note tag 4, trimmed and upper-cased, is tested for the same
            // decoded string GetCompression uses to choose Packbits.
            TiffTag software = makerNote.GetTags().Find(4);
			isJpeg = false;

            if (software != null)
            {
                isJpeg = software.Data.ToString().ToUpperInvariant().Trim().Contains(StringTable.DecodeStringAt3438Len6());
            }

            TiffTag photometricTag = thumbIFD.Tags.Find(TiffTagId.PhotometricInterpretation);

            if (photometricTag == null)
                throw new NullReferenceException(ErrorMessages.PhotometricTagNotFound);

            int photometric = Convert.ToInt32(photometricTag.Data);

            // if not a color filter array image
            if (photometric != 32803)
                throw new NotImplementedException();

            // CFA repeat pattern dim
            TiffTag colorFilterTag = thumbIFD.Tags.Find(33421);

            if (colorFilterTag == null)
                throw new NullReferenceException(ErrorMessages.CfaRepeatPatternDimTagNotFound);

            ushort[] colorFilter = (ushort[])colorFilterTag.Data;

            // Only a 2x2 repeat pattern is accepted, which matches GetImage reading four pattern
            // entries.
            if (colorFilter[0] != 2 || colorFilter[1] != 2)
                throw new NotImplementedException();

            // Get CFAPattern
            TiffTag cfaPaternTag = thumbIFD.Tags.Find(33422);
            if (cfaPaternTag == null)
                throw new NullReferenceException(ErrorMessages.CfaPatternTagNotFound);

            patern = (byte[]) cfaPaternTag.Data;

            // Sensing method
            TiffTag sensingMethod = thumbIFD.Tags.Find(37399);
            if (sensingMethod == null)
                throw new NullReferenceException(ErrorMessages.SensingMethodTagNotFound);

            // Any sensing method other than 2 is rejected after the pattern has been assigned.
            if (Convert.ToInt16(sensingMethod.Data) != 2)
                throw new NotImplementedException();
        }
		#endregion

		#region GetCompression

		TiffCompression GetCompression(TiffImageFileDirectory thumbIFD, MakerNoteReader makerNote)
        {
            // A match of the decoded string in maker note tag 4 returns Packbits before the
            // Compression tag is even read.
            TiffTag software = makerNote.GetTags().Find(4);
            if (software != null)
            {
                string id = software.Data.ToString();
                id = id.Trim();
                id = id.ToUpperInvariant();

                if (id.Contains(StringTable.DecodeStringAt3438Len6()))
                    return TiffCompression.Packbits;
            }

            TiffTag compressionTag = thumbIFD.Tags.Find(TiffTagId.Compression);
            if (compressionTag == null)
                throw new NullReferenceException(ErrorMessages.CompressionTagNotFound);

            int compression = Convert.ToInt32(compressionTag.Data);

            // NEF compression without maker note tag 150 is decoded as uncompressed data.
            if (compression == NefCompression && makerNote.GetTags().Find(150) == null)
                compression = 1;

            switch (compression)
            {
                case 1:
                    return TiffCompression.None;
                case NefCompression:
                    return (TiffCompression)NefCompression;
                // Every compression value other than 1 and NEF compression throws.
                default:
                    throw new ArgumentException(ErrorMessages.UnsupportedCompression);
            }
        }
		#endregion

		#endregion

		#endregion
    }
}
