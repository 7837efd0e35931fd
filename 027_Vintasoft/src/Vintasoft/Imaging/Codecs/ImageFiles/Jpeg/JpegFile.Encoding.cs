using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    public partial class JpegFile
    {
        /// <summary>
        /// Quantization table for luminance, in row order (ITU-T T.81, table K.1).
        /// </summary>
        static readonly byte[] LuminanceQuantization =
        {
            16, 11, 10, 16, 24, 40, 51, 61,
            12, 12, 14, 19, 26, 58, 60, 55,
            14, 13, 16, 24, 40, 57, 69, 56,
            14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77,
            24, 35, 55, 64, 81, 104, 113, 92,
            49, 64, 78, 87, 103, 121, 120, 101,
            72, 92, 95, 98, 112, 100, 103, 99
        };

        /// <summary>
        /// Quantization table for chrominance, in row order (table K.2).
        /// </summary>
        static readonly byte[] ChrominanceQuantization =
        {
            17, 18, 24, 47, 99, 99, 99, 99,
            18, 21, 26, 66, 99, 99, 99, 99,
            24, 26, 56, 99, 99, 99, 99, 99,
            47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99
        };

        /// <summary>
        /// Code counts of lengths 1 to 16 of the typical Huffman tables (K.3.3.1 and K.3.3.2):
        /// luminance DC, chrominance DC, luminance AC, chrominance AC.
        /// </summary>
        static readonly byte[][] TypicalHuffmanCounts =
        {
            new byte[] { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 },
            new byte[] { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 },
            new byte[] { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7D },
            new byte[] { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 }
        };

        /// <summary>
        /// The AC symbols of the luminance and chrominance tables with codes shorter than 16 bits
        /// (tables K.5 and K.6); the symbols of 16-bit codes follow them there in ascending order.
        /// </summary>
        static readonly byte[][] TypicalAcShortSymbols =
        {
            new byte[]
            {
                0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
                0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xA1, 0x08, 0x23, 0x42, 0xB1, 0xC1, 0x15, 0x52, 0xD1, 0xF0,
                0x24, 0x33, 0x62, 0x72, 0x82
            },
            new byte[]
            {
                0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
                0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xA1, 0xB1, 0xC1, 0x09, 0x23, 0x33, 0x52, 0xF0,
                0x15, 0x62, 0x72, 0xD1, 0x0A, 0x16, 0x24, 0x34, 0xE1, 0x25, 0xF1
            }
        };

        /// <summary>
        /// Codes the image as a baseline sequential DCT frame of 8-bit samples (ITU-T T.81, Annex F)
        /// through the codec's own encoder (ColorScanProcessor): one gray component, or Y, Cb and Cr
        /// with the chrominance sampled at half the rate in both directions unless the settings
        /// disable subsampling. The quantization tables are those of Annex K scaled by the quality;
        /// the Huffman tables are those of Annex K or, when the settings ask for them, made from the
        /// symbol counts of the image (K.2). Writes SOI, APP0, DQT, SOF0, DHT, SOS, the coded data and EOI.
        /// </summary>
        static void EncodeImage(VintasoftImage image, JpegEncoderSettings settings, Stream output)
        {
            PixelFormat pixelFormat = image.PixelFormat;
            // Indexed4 and Indexed8 images are coded as gray only when SaveAsGrayscale is set;
            // otherwise they are coded in color.
            bool gray = settings.SaveAsGrayscale || pixelFormat == PixelFormat.BlackWhite || pixelFormat == PixelFormat.Indexed1
                || pixelFormat == PixelFormat.Gray8 || pixelFormat == PixelFormat.Gray16;
            // the formats the block readers take; any other is converted first
            bool readable = gray
                ? (pixelFormat == PixelFormat.Gray8 || pixelFormat == PixelFormat.Gray16 || pixelFormat == PixelFormat.BlackWhite
                    || pixelFormat == PixelFormat.Indexed1 || pixelFormat == PixelFormat.Indexed4 || pixelFormat == PixelFormat.Indexed8)
                : (pixelFormat == PixelFormat.Bgr24 || pixelFormat == PixelFormat.Bgr32 || pixelFormat == PixelFormat.Bgra32
                    || pixelFormat == PixelFormat.Indexed8);
            // A converted copy is disposed in the finally block. The caller's image is never
            // disposed.
            VintasoftImage source = readable ? image
                : new ChangePixelFormatCommand(gray ? PixelFormat.Gray8 : PixelFormat.Bgr24).Execute(image);
            try
            {
                int componentCount = gray ? 1 : 3;
                // The frame stores 16-bit dimensions, so sizes above 65535 do not fit.
                ushort width = (ushort)source.Width;
                ushort height = (ushort)source.Height;

                QuantizationTableSet quantizationTables = new QuantizationTableSet();
                QuantizationSegment quantizationSegment = new QuantizationSegment();
                // Gray needs one table at destination 0. Color also needs the chrominance table at
                // destination 1.
                for (int i = 0; i < (gray ? 1 : 2); i++)
                {
                    QuantizationTable table = CreateQuantizationTable((byte)i, i == 0 ? LuminanceQuantization : ChrominanceQuantization,
                        settings.GetQualityScale());
                    quantizationTables.SetTable(table);
                    quantizationSegment.GetTables().Add(table);
                }

                SegmentBase frame = new SegmentBase(JpegMarker.SOF0);
                frame.precision = 8;
                frame.width = width;
                frame.height = height;
                frame.componentIds = new byte[componentCount];
                frame.horizontalFactors = new byte[componentCount];
                frame.verticalFactors = new byte[componentCount];
                frame.quantizationTableIds = new byte[componentCount];
                List<ScanComponentSelector> selectors = new List<ScanComponentSelector>();
                for (int i = 0; i < componentCount; i++)
                {
                    // Only Y gets factor 2, so each Cb and Cr sample covers 2 × 2 pixels. With
                    // subsampling disabled every factor is 1.
                    byte factor = (byte)(i == 0 && !gray && !settings.IsSubsamplingDisabled ? 2 : 1);
                    frame.componentIds[i] = (byte)(i + 1);
                    frame.horizontalFactors[i] = factor;
                    frame.verticalFactors[i] = factor;
                    // Y uses id 0 for its quantization, DC and AC tables, while Cb and Cr share id
                    // 1; the selectors repeat that choice.
                    frame.quantizationTableIds[i] = (byte)(i == 0 ? 0 : 1);
                    selectors.Add(new ScanComponentSelector(i + 1, i == 0 ? 0 : 1, i == 0 ? 0 : 1));
                }

                HuffmanTableSegment huffmanSegment = new HuffmanTableSegment();
                MemoryStream data = new MemoryStream();
                ColorScanProcessor processor;
                ComponentList components;
                if (settings.GenerateOptimalHuffmanTables)
                {
                    // The MCUs are coded once into recorded symbols and counts. The tables are
                    // then built from the counts, and the recorded symbols are written with their
                    // codes.
                    HuffmanStatisticsEncoder statistics = new HuffmanStatisticsEncoder();
                    components = CreateComponents(frame, quantizationTables, null);
                    processor = new ColorScanProcessor(null, gray ? ColorSpaceType.Gray : ColorSpaceType.YCbCr,
                        gray ? JpegColorSpace.Grayscale : JpegColorSpace.YCbCr, false, quantizationTables, statistics, null, DecodeOptions.None);
                    if (!EncodeMcus(processor, source, components))
                        throw new JpegFileException();
                    int tableCount = gray ? 1 : 2;
                    // The arrays are indexed by table id 0 to 3, and only the ids in use are
                    // allocated.
                    int[][] dcCounts = new int[4][];
                    int[][] acCounts = new int[4][];
                    for (int i = 0; i < tableCount; i++)
                    {
                        dcCounts[i] = new int[HuffmanStatisticsEncoder.DcCategoryCount];
                        acCounts[i] = new int[HuffmanStatisticsEncoder.AcSymbolCount];
                    }
                    statistics.AddSymbolCounts(dcCounts, acCounts);
                    int[][] dcCodes = new int[4][], dcLengths = new int[4][], acCodes = new int[4][], acLengths = new int[4][];
                    for (int i = 0; i < tableCount; i++)
                    {
                        // The DHT segment lists the DC table and then the AC table for each id, in
                        // the order they are added.
                        HuffmanTable dcTable = new HuffmanTable(AddTable(huffmanSegment, CreateOptimalTable(dcCounts[i], 0, (byte)i)), true, true);
                        HuffmanTable acTable = new HuffmanTable(AddTable(huffmanSegment, CreateOptimalTable(acCounts[i], 1, (byte)i)), true, true);
                        dcCodes[i] = dcTable.GetCodes();
                        dcLengths[i] = dcTable.GetCodeLengths();
                        acCodes[i] = acTable.GetCodes();
                        acLengths[i] = acTable.GetCodeLengths();
                    }
                    statistics.WriteEncodedSymbols(data, dcCodes, dcLengths, acCodes, acLengths);
                }
                else
                {
                    HuffmanTableSet huffmanTables = new HuffmanTableSet();
                    for (int i = 0; i < (gray ? 1 : 2); i++)
                    {
                        huffmanTables.LoadTable(AddTable(huffmanSegment, CreateTypicalTable(0, (byte)i)));
                        huffmanTables.LoadTable(AddTable(huffmanSegment, CreateTypicalTable(1, (byte)i)));
                    }
                    HuffmanEncoder encoder = new HuffmanEncoder(data, huffmanTables);
                    components = CreateComponents(frame, quantizationTables, huffmanTables);
                    processor = new ColorScanProcessor(data, gray ? ColorSpaceType.Gray : ColorSpaceType.YCbCr,
                        gray ? JpegColorSpace.Grayscale : JpegColorSpace.YCbCr, false, quantizationTables, encoder, null, DecodeOptions.None);
                    if (!EncodeMcus(processor, source, components))
                        throw new JpegFileException();
                    // Any bits still buffered are written before the data is copied to the output.
                    encoder.FlushBuffer();
                }

                ScanSegment scan = new ScanSegment(frame);
                scan.SetComponents(selectors);
                BigEndianImageSource target = new BigEndianImageSource(output);
                // Every table has to come before the SOS that uses it. The coded data follows the
                // scan header directly, and EOI ends the file.
                target.WriteUInt16((ushort)JpegMarker.SOI);
                new AppSegmentJfif().Write(target);
                quantizationSegment.Write(target);
                frame.Write(target);
                huffmanSegment.Write(target);
                scan.Write(target);
                data.WriteTo(output);
                target.WriteUInt16((ushort)JpegMarker.EOI);
            }
            finally
            {
                if (source != image)
                    source.Dispose();
            }
        }

        static bool EncodeMcus(ColorScanProcessor processor, VintasoftImage image, ComponentList components)
        {
            Color[] palette = null;
            // Indexed and one-bit images are read through their palette, while Gray8 samples are
            // read directly.
            if (image.BitsPerPixel <= 8 && image.PixelFormat != PixelFormat.Gray8)
            {
                palette = new Color[image.Palette.ColorCount];
                for (int i = 0; i < palette.Length; i++)
                    palette[i] = Color.FromArgb(image.Palette.GetColor(i));
            }
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            try
            {
                return processor.EncodeMcus(pixelManipulator, components, 0, 0, palette);
            }
            finally
            {
                image.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// With huffmanTables null the components carry no Huffman tables, as when gathering
        /// statistics or converting colors. One id selects the quantization, DC and AC tables
        /// alike.
        /// </summary>
        static ComponentList CreateComponents(SegmentBase frame, QuantizationTableSet quantizationTables, HuffmanTableSet huffmanTables)
        {
            ComponentList components = new ComponentList();
            for (int i = 0; i < frame.componentIds.Length; i++)
            {
                byte tableId = frame.quantizationTableIds[i];
                ComponentSpec spec = new ComponentSpec(frame.componentIds[i], frame.horizontalFactors[i], frame.verticalFactors[i],
                    (ushort)frame.width, (ushort)frame.height, tableId, tableId, tableId);
                QuantizationTable quantization = tableId == 0 ? quantizationTables.QuantTable : quantizationTables.ChromaQuantTable;
                components.Add(huffmanTables == null ? new JpegComponentInfo(spec, quantization, i)
                    : new JpegComponentInfo(spec, quantization, i, GetTable(huffmanTables, tableId, true), GetTable(huffmanTables, tableId, false)));
            }
            return components;
        }

        static SegmentReader AddTable(HuffmanTableSegment segment, SegmentReader table)
        {
            segment.GetTables().Add(table);
            return table;
        }

        /// <summary>
        /// A quantization table of Annex K scaled by the quality scale (in percent), each value
        /// kept within 1 to 255 for 8-bit precision, stored in zigzag order.
        /// </summary>
        static QuantizationTable CreateQuantizationTable(byte tableId, byte[] baseValues, double qualityScale)
        {
            ushort[] values = new ushort[64];
            for (int i = 0; i < 64; i++)
            {
                // For example, scale 50 turns 16 into 8. Scale 1 turns 16 into 0.16, which rounds
                // to 0 and is then raised to 1.
                int value = (int)Math.Round(baseValues[i] * qualityScale / 100d);
                values[JpegTables.ZigZagOrder[i]] = (ushort)Math.Max(1, Math.Min(255, value));
            }
            QuantizationTable table = new QuantizationTable();
            table.SetPrecision(0);
            table.SetTableId(tableId);
            table.SetValues(values);
            return table;
        }

        /// <summary>
        /// A typical Huffman table of Annex K (K.3): DC categories 0 to 11, or the AC symbols.
        /// </summary>
        static SegmentReader CreateTypicalTable(byte tableClass, byte tableId)
        {
            SegmentReader table = new SegmentReader((BinaryFlag)tableClass, tableId);
            // Counts are indexed by class × 2 + id, so chrominance AC is entry 3.
            Array.Copy(TypicalHuffmanCounts[tableClass * 2 + tableId], table.GetCodeCounts(), 16);
            List<byte> values = new List<byte>();
            if (tableClass == 0)
            {
                // DC symbols are the difference categories 0 to 11, one code each.
                for (int i = 0; i < 12; i++)
                    values.Add((byte)i);
            }
            else
            {
                // Together with the symbols added below this gives EOB, ZRL and 16 × 10 run/size
                // pairs, 162 in all, matching the code counts.
                values.AddRange(TypicalAcShortSymbols[tableId]);
                // the other symbols: EOB, ZRL and each run 0 to 15 with size 1 to 10, ascending
                for (int symbol = 0; symbol < 256; symbol++)
                    if ((symbol == 0 || symbol == 0xF0 || ((symbol & 0x0F) >= 1 && (symbol & 0x0F) <= 10)) && !values.Contains((byte)symbol))
                        values.Add((byte)symbol);
            }
            table.SetCodeValues(values.ToArray());
            return table;
        }

        /// <summary>
        /// A Huffman table made from symbol counts (ITU-T T.81, K.2): code sizes by repeatedly
        /// joining the two least frequent entries (figure K.1), with one reserved symbol so that no
        /// code is all ones; sizes above 16 bits moved up the tree (K.3); the symbols listed by code
        /// size (K.4).
        /// </summary>
        static SegmentReader CreateOptimalTable(int[] counts, byte tableClass, byte tableId)
        {
            // There are 256 symbols plus the reserved entry 256, which gets count 1 so that it
            // always receives a code.
            long[] frequencies = new long[257];
            for (int i = 0; i < counts.Length; i++)
                frequencies[i] = counts[i];
            frequencies[256] = 1;
            int[] codeSizes = new int[257];
            int[] others = new int[257];
            for (int i = 0; i < others.Length; i++)
                others[i] = -1;
            while (true)
            {
                // Among equal counts, "<=" picks the highest index.
                int first = -1, second = -1;
                for (int i = 0; i < 257; i++)
                    if (frequencies[i] > 0 && (first < 0 || frequencies[i] <= frequencies[first]))
                        first = i;
                for (int i = 0; i < 257; i++)
                    if (frequencies[i] > 0 && i != first && (second < 0 || frequencies[i] <= frequencies[second]))
                        second = i;
                // Merging ends once a single entry is left.
                if (second < 0)
                    break;
                frequencies[first] += frequencies[second];
                frequencies[second] = 0;
                // others chains the entries already merged into a node, so every member of both
                // joined nodes grows by one bit.
                codeSizes[first]++;
                while (others[first] >= 0)
                {
                    first = others[first];
                    codeSizes[first]++;
                }
                others[first] = second;
                codeSizes[second]++;
                while (others[second] >= 0)
                {
                    second = others[second];
                    codeSizes[second]++;
                }
            }
            int[] bits = new int[33];
            for (int i = 0; i < 257; i++)
                if (codeSizes[i] > 0)
                    bits[codeSizes[i]]++;
            // A pair of codes longer than 16 is removed: one takes its prefix at the length below,
            // and a shorter code at length j splits into two of length j + 1. For example, two
            // 17-bit codes and one 15-bit code become one 16-bit and two 16-bit codes.
            for (int i = 32; i > 16; i--)
            {
                while (bits[i] > 0)
                {
                    int j = i - 2;
                    while (bits[j] == 0)
                        j--;
                    bits[i] -= 2;
                    bits[i - 1]++;
                    bits[j + 1] += 2;
                    bits[j]--;
                }
            }
            // the reserved symbol leaves the longest code
            int longest = 16;
            while (bits[longest] == 0)
                longest--;
            bits[longest]--;

            SegmentReader table = new SegmentReader((BinaryFlag)tableClass, tableId);
            List<byte> values = new List<byte>();
            // Symbols are listed by their sizes before the adjustment, so the order still follows
            // frequency. Symbols with count 0 have size 0 and are left out, and the reserved entry
            // 256 is never listed.
            for (int size = 1; size <= 32; size++)
                for (int symbol = 0; symbol < 256; symbol++)
                    if (codeSizes[symbol] == size)
                        values.Add((byte)symbol);
            for (int i = 0; i < 16; i++)
                table.GetCodeCounts()[i] = (byte)bits[i + 1];
            table.SetCodeValues(values.ToArray());
            return table;
        }
    }
}
