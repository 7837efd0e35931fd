using System;
using System.Collections.Generic;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    public partial class JpegFile
    {
        /// <summary>
        /// Decodes the whole image through the codec's own decoder (HuffmanBlockDecoder): Huffman-coded
        /// sequential (SOF0, SOF1) and progressive (SOF2) DCT frames of 8-bit samples with one
        /// (grayscale) or three (YCbCr or RGB) components whose quantization tables are at
        /// destinations 0 and 1; four (CMYK or YCCK) components go through JpegDecoderFactory. Gives null for any other frame, which is then decoded through GDI+.
        /// </summary>
        VintasoftImage DecodeImage()
        {
            JpegMarker frameMarker = _frame.GetMarker();
            bool progressive = frameMarker == JpegMarker.SOF2;
            // Only SOF0, SOF1 and SOF2 are decoded here. Returning null hands every other frame to
            // GDI+.
            if (frameMarker != JpegMarker.SOF0 && frameMarker != JpegMarker.SOF1 && !progressive)
                return null;
            if (_frame.precision != 8)
                return null;
            JpegColorSpace colorSpace = GetFileColorSpace();
            if (colorSpace != JpegColorSpace.Grayscale && colorSpace != JpegColorSpace.YCbCr && colorSpace != JpegColorSpace.RGB &&
                colorSpace != JpegColorSpace.CMYK && colorSpace != JpegColorSpace.YCbCrK)
                return null;
            int componentCount = _frame.componentIds.Length;
            // Only destinations 0 and 1 map onto QuantTable and ChromaQuantTable below.
            foreach (byte id in _frame.quantizationTableIds)
                if (id > 1)
                    return null;
            // sampling factors are 1 to 4 (ITU-T T.81, B.2.2); a height of 0 is given later by a DNL segment
            for (int i = 0; i < componentCount; i++)
                if (_frame.horizontalFactors[i] < 1 || _frame.horizontalFactors[i] > 4 || _frame.verticalFactors[i] < 1 || _frame.verticalFactors[i] > 4)
                    return null;
            // The planes are sized before any scan is read, so a zero dimension is left to GDI+.
            if (_frame.width == 0 || _frame.height == 0)
                return null;

            int width = _frame.width;
            int height = _frame.height;
            int maxH = _frame.GetMaxHorizontalFactor();
            int maxV = _frame.GetMaxVerticalFactor();
            // Both counts round up to whole MCUs. For example, width 100 with maxH 2 gives (100 +
            // 15) / 16 = 7 MCUs, covering 112 columns.
            int mcusPerLine = (width + 8 * maxH - 1) / (8 * maxH);
            int mcuRows = (height + 8 * maxV - 1) / (8 * maxV);
            byte[][] planes = new byte[componentCount][];
            int[] strides = new int[componentCount];
            // a progressive frame keeps the coefficients of all its blocks until the last scan
            short[][] coefficients = progressive ? new short[componentCount][] : null;
            for (int i = 0; i < componentCount; i++)
            {
                // Planes are padded to whole MCUs so blocks at the right and bottom edges stay
                // inside the arrays. With 7 MCUs a plane with H = 2 has stride 7 × 2 × 8 = 112,
                // and one with H = 1 has stride 56.
                strides[i] = mcusPerLine * _frame.horizontalFactors[i] * 8;
                planes[i] = new byte[strides[i] * mcuRows * _frame.verticalFactors[i] * 8];
                if (progressive)
                    coefficients[i] = new short[planes[i].Length];
            }

            QuantizationTableSet quantizationTables = new QuantizationTableSet();
            HuffmanTableSet huffmanTables = new HuffmanTableSet();
            int restartInterval = _restartInterval;
            _source.Position = _imageDataOffset;
            // Tables and the restart interval are gathered in file order, so each scan is decoded
            // with the ones defined before it.
            while (_source.Position < _stream.Length)
            {
                // Each segment must begin with 0xFF; anything else means a length or a scan end
                // was misread.
                if (_source.ReadByte() != 0xFF)
                    throw new JpegFileException();
                int code = _source.ReadByte();
                // Fill bytes of 0xFF may come before a marker code.
                while (code == 0xFF)
                    code = _source.ReadByte();
                if (code == 0xD9)
                    break;
                // TEM and the restart markers have no length field.
                if (code == 0x01 || (code >= 0xD0 && code <= 0xD7))
                    continue;
                long segmentStart = _source.Position;
                int segmentLength = _source.ReadUInt16();
                // The segment readers start at the length field, so the position goes back after
                // the length is peeked.
                _source.Position = segmentStart;
                switch (code)
                {
                    case 0xDB:
                        foreach (QuantizationTable table in new QuantizationSegment(_source).GetTables())
                            quantizationTables.SetTable(table);
                        break;
                    case 0xC4:
                        foreach (SegmentReader table in new HuffmanTableSegment(_source).GetTables())
                            huffmanTables.LoadTable(table);
                        break;
                    case 0xDD:
                        restartInterval = new RestartIntervalSegment(_source).GetRestartInterval();
                        break;
                    case 0xDA:
                        ScanSegment scan = new ScanSegment(_source);
                        // The scan header is skipped by its length because the coded data starts
                        // right after it. DecodeScan leaves the position past the data, hence
                        // continue instead of the common skip.
                        _source.Position = segmentStart + segmentLength;
                        DecodeScan(scan, quantizationTables, huffmanTables, planes, strides, coefficients, mcusPerLine, mcuRows, maxH, maxV, restartInterval);
                        continue;
                }
                // Skipping by the length also passes over every segment not handled above.
                _source.Position = segmentStart + segmentLength;
            }
            if (progressive)
            {
                // After the last scan the kept coefficients become samples one component at a
                // time, using the quantization tables as they stand at the end of the file.
                HuffmanBlockDecoder decoder = new HuffmanBlockDecoder(1, DecodeOptions.None, _frame.precision);
                for (int i = 0; i < componentCount; i++)
                {
                    QuantizationTable quantization = _frame.quantizationTableIds[i] == 0 ? quantizationTables.QuantTable : quantizationTables.ChromaQuantTable;
                    if (quantization == null)
                        throw new JpegFileException();
                    ComponentSpec spec = new ComponentSpec(_frame.componentIds[i], _frame.horizontalFactors[i], _frame.verticalFactors[i],
                        (ushort)_frame.width, (ushort)_frame.height, _frame.quantizationTableIds[i], 0, 0);
                    // Blocks per line and block rows come from the padded plane: stride / 8 and
                    // rows / 8.
                    decoder.StoreCoefficients(new JpegComponentInfo(spec, quantization, i), coefficients[i], strides[i] / 8,
                        planes[i].Length / strides[i] / 8, planes[i], strides[i]);
                }
            }
            // Four-component frames go through the converter that JpegDecoderFactory chooses; the
            // others are converted in ToImage.
            if (colorSpace == JpegColorSpace.CMYK || colorSpace == JpegColorSpace.YCbCrK)
                return ConvertImage(planes, strides, mcusPerLine, mcuRows);
            return ToImage(colorSpace, planes, strides, maxH, maxV);
        }

        void DecodeScan(ScanSegment scan, QuantizationTableSet quantizationTables, HuffmanTableSet huffmanTables,
            byte[][] planes, int[] strides, short[][] coefficients, int mcusPerLine, int mcuRows, int maxH, int maxV, int restartInterval)
        {
            bool progressive = coefficients != null;
            // a progressive scan needs the DC table only in a first DC scan and the AC table only in an AC scan
            bool needsDcTable = !progressive || (scan.SpectralStart == 0 && scan.ApproximationHigh == 0);
            bool needsAcTable = !progressive || scan.SpectralStart > 0;
            short[][] scanCoefficients = progressive ? new short[scan.GetComponents().Count][] : null;
            int[] blocksPerLine = new int[scan.GetComponents().Count];
            List<ScanComponentSelector> selectors = scan.GetComponents();
            JpegComponentInfo[] components = new JpegComponentInfo[selectors.Count];
            byte[][] scanPlanes = new byte[selectors.Count][];
            int[] scanStrides = new int[selectors.Count];
            int blocksWide = 0, blocksHigh = 0;
            for (int i = 0; i < selectors.Count; i++)
            {
                // Scan selectors refer to frame component ids, and an id missing from the frame
                // makes the scan unreadable.
                int index = Array.IndexOf(_frame.componentIds, selectors[i].GetCode());
                if (index < 0)
                    throw new JpegFileException();
                byte h = _frame.horizontalFactors[index];
                byte v = _frame.verticalFactors[index];
                // Table ids other than 0 to 3 get a null table from GetTable, which fails below
                // only when the scan needs that table.
                byte dcId = selectors[i].GetHorizontalFactor();
                byte acId = selectors[i].GetVerticalFactor();
                ComponentSpec spec = new ComponentSpec(_frame.componentIds[index], h, v, (ushort)_frame.width, (ushort)_frame.height,
                    _frame.quantizationTableIds[index], dcId, acId);
                QuantizationTable quantization = spec.GetQuantTableId() == 0 ? quantizationTables.QuantTable : quantizationTables.ChromaQuantTable;
                HuffmanTable dcTable = GetTable(huffmanTables, dcId, true);
                HuffmanTable acTable = GetTable(huffmanTables, acId, false);
                // A table the scan does not use may be missing, but one it needs must already have
                // been defined.
                if (quantization == null || (needsDcTable && dcTable == null) || (needsAcTable && acTable == null))
                    throw new JpegFileException();
                components[i] = new JpegComponentInfo(spec, quantization, index, dcTable, acTable);
                scanPlanes[i] = planes[index];
                scanStrides[i] = strides[index];
                blocksPerLine[i] = strides[index] / 8;
                if (progressive)
                    scanCoefficients[i] = coefficients[index];
                // a scan of one component covers its own sample grid block by block (ITU-T T.81, A.2.2)
                int componentWidth = (_frame.width * h + maxH - 1) / maxH;
                int componentHeight = (_frame.height * v + maxV - 1) / maxV;
                // For example, width 100 with h 1 and maxH 2 gives 50 samples, which is 7 blocks
                // with the last partly padding. The values of the last selector are kept.
                blocksWide = (componentWidth + 7) / 8;
                blocksHigh = (componentHeight + 7) / 8;
            }

            long dataStart = _source.Position;
            // The length is counted before decoding so the bit reader is bounded by it. The
            // position is then set past the data whatever the decoder consumed.
            int dataLength = GetEntropyCodedDataLength();
            HuffmanBlockDecoder decoder = new HuffmanBlockDecoder(selectors.Count, DecodeOptions.None, _frame.precision);
            decoder.Source = _source;
            decoder.HuffmanTables = new ColorConversion.BitReader(_source, dataStart, dataLength);
            if (progressive)
                decoder.DecodeProgressiveScan(components, scanCoefficients, blocksPerLine, mcusPerLine, mcuRows, blocksWide, blocksHigh,
                    scan.SpectralStart, scan.SpectralEnd, scan.ApproximationHigh, scan.ApproximationLow, restartInterval);
            else
                decoder.DecodeScan(components, scanPlanes, scanStrides, mcusPerLine, mcuRows, blocksWide, blocksHigh, restartInterval);
            _source.Position = dataStart + dataLength;
        }

        static HuffmanTable GetTable(HuffmanTableSet tables, int id, bool dc)
        {
            // Ids outside 0 to 3 give null.
            switch (id)
            {
                case 0:
                    return dc ? tables.GetDcTable0() : tables.GetAcTable0();
                case 1:
                    return dc ? tables.GetDcTable1() : tables.GetAcTable1();
                case 2:
                    return dc ? tables.GetDcTable2() : tables.GetAcTable2();
                case 3:
                    return dc ? tables.GetDcTable3() : tables.GetAcTable3();
            }
            return null;
        }

        /// <summary>
        /// Counts the bytes of entropy-coded data from the current position up to the next marker
        /// other than a restart marker; the position is left where it was.
        /// </summary>
        int GetEntropyCodedDataLength()
        {
            long start = _source.Position;
            long position = start;
            while (position < _stream.Length)
            {
                // 0xFF 0x00 is a stuffed data byte and restart markers lie inside the data, so
                // neither ends it. A 0xFF in the last byte is counted as data.
                if (_source.ReadByte() == 0xFF && position + 1 < _stream.Length)
                {
                    int code = _source.ReadByte();
                    if (code != 0x00 && code != 0xFF && (code < 0xD0 || code > 0xD7))
                        break;
                    // With 0xFF 0xFF the second byte may start the marker, so it is read again.
                    if (code == 0xFF)
                        _source.Position--;
                    position = _source.Position;
                    continue;
                }
                position++;
            }
            _source.Position = start;
            return (int)(position - start);
        }

        /// <summary>
        /// Makes the image from the sample planes: Gray8 for one component, Bgr24 for three, YCbCr
        /// converted as JFIF (ITU-T T.871, clause 7) with each chroma sample repeated over the pixels it covers.
        /// </summary>
        VintasoftImage ToImage(JpegColorSpace colorSpace, byte[][] planes, int[] strides, int maxH, int maxV)
        {
            int width = _frame.width;
            int height = _frame.height;
            bool gray = colorSpace == JpegColorSpace.Grayscale;
            VintasoftImage image = new VintasoftImage(width, height, gray ? PixelFormat.Gray8 : PixelFormat.Bgr24);
            image.Resolution = GetResolution();
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);
            try
            {
                byte[] row = new byte[pm.RowWidthInBytes];
                for (int y = 0; y < height; y++)
                {
                    if (gray)
                    {
                        // Only the first width samples are copied; the padding past the image edge
                        // is dropped.
                        Array.Copy(planes[0], y * strides[0], row, 0, width);
                    }
                    else
                    {
                        // Subsampled rows are repeated. With maxV 2 and a factor of 1, image rows
                        // 0 and 1 both read plane row 0.
                        int offset0 = (y * _frame.verticalFactors[0] / maxV) * strides[0];
                        int offset1 = (y * _frame.verticalFactors[1] / maxV) * strides[1];
                        int offset2 = (y * _frame.verticalFactors[2] / maxV) * strides[2];
                        for (int x = 0; x < width; x++)
                        {
                            // Columns repeat the same way: with maxH 2 and a factor of 1, pixels 0
                            // and 1 read sample 0.
                            int c0 = planes[0][offset0 + x * _frame.horizontalFactors[0] / maxH];
                            int c1 = planes[1][offset1 + x * _frame.horizontalFactors[1] / maxH];
                            int c2 = planes[2][offset2 + x * _frame.horizontalFactors[2] / maxH];
                            // RGB frames pass their samples through unchanged.
                            int r = c0, g = c1, b = c2;
                            if (colorSpace == JpegColorSpace.YCbCr)
                            {
                                // The result can leave 0 to 255. For example, Y 128, Cb 128, Cr
                                // 255 gives r = 128 + 1.402 × 127 ≈ 306, which ClampToByte turns
                                // into 255.
                                r = (int)Math.Round(c0 + 1.402 * (c2 - 128));
                                g = (int)Math.Round(c0 - 0.344136 * (c1 - 128) - 0.714136 * (c2 - 128));
                                b = (int)Math.Round(c0 + 1.772 * (c1 - 128));
                            }
                            // Bgr24 stores blue first.
                            row[x * 3] = ClampToByte(b);
                            row[x * 3 + 1] = ClampToByte(g);
                            row[x * 3 + 2] = ClampToByte(r);
                        }
                    }
                    pm.WriteRowData(y, row, 0, row.Length);
                }
            }
            finally
            {
                // The pixels are unlocked and the manipulator closed even when a row write throws.
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return image;
        }

        /// <summary>
        /// Makes a Bgr24 image from the sample planes MCU by MCU through the color converter that
        /// JpegDecoderFactory chooses for the file (for a CMYK frame: CmykInvertingConverter).
        /// </summary>
        VintasoftImage ConvertImage(byte[][] planes, int[] strides, int mcusPerLine, int mcuRows)
        {
            int width = _frame.width;
            int height = _frame.height;
            // Only the component layout is needed here, so the quantization set is empty and no
            // Huffman tables are given.
            ComponentList components = CreateComponents(_frame, new QuantizationTableSet(), null);
            VintasoftImage image = new VintasoftImage(width, height, PixelFormat.Bgr24);
            image.Resolution = GetResolution();
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);
            try
            {
                int stride = pm.RowWidthInBytes;
                BlockColorConverterBase converter = JpegDecoderFactory.CreateDecoder(null, null, components, this, _frame.precision,
                    width, height, stride, default(JpegSubsamplingInterpolationMode));
                int mcuHeight = 8 * _frame.GetMaxVerticalFactor();
                // One MCU row of output lines is filled before those lines are written to the
                // image.
                byte[] lines = new byte[stride * mcuHeight];
                int[][] samples = new int[planes.Length][];
                for (int c = 0; c < planes.Length; c++)
                    samples[c] = new int[64 * _frame.horizontalFactors[c] * _frame.verticalFactors[c]];
                for (int row = 0; row < mcuRows; row++)
                {
                    for (int column = 0; column < mcusPerLine; column++)
                    {
                        // the converters take the samples of an MCU plane by plane, scaled by 256
                        for (int c = 0; c < planes.Length; c++)
                        {
                            int blockWidth = 8 * _frame.horizontalFactors[c];
                            int blockHeight = 8 * _frame.verticalFactors[c];
                            for (int y = 0; y < blockHeight; y++)
                                for (int x = 0; x < blockWidth; x++)
                                    samples[c][y * blockWidth + x] = planes[c][(row * blockHeight + y) * strides[c] + column * blockWidth + x] << 8;
                        }
                        converter.Convert(row * mcusPerLine + column, 0, 1, samples, lines, null);
                    }
                    // The last MCU row may reach past the image height, so only rows inside it are
                    // written.
                    for (int y = 0; y < mcuHeight && row * mcuHeight + y < height; y++)
                        pm.WriteRowData(row * mcuHeight + y, lines, y * stride, stride);
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return image;
        }

        static byte ClampToByte(int value) =>
            (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
    }
}
