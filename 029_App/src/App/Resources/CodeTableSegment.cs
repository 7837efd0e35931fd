using System.Collections.Generic;
namespace App.Resources 
{
	/// <summary>
	/// Represents a code table segment.
	/// </summary>
	internal class CodeTableSegment : Jbig2Segment
	{
		// Parsed Huffman table
		HuffmanTable table;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeTableSegment"/> class.
		/// </summary>
		/// <param name="source">The source to read the segment.</param>
		/// <param name="offset">The offset of  the segment.</param>
		/// <param name="segmentType">The type of the segment.</param>
		internal CodeTableSegment(global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
			long offset,
			global::App.Resources.SegmentHeader segmentType)
			: base(source, offset, segmentType)
		{
		}

		/// <summary>
		/// Gets the Huffman table.
		/// </summary>
		internal HuffmanTable GetHuffmanTable()
		{ 
			return this.table; 
		}
		

		/// <summary>
		/// Parses the specified data buffer.
		/// </summary>
		/// <param name="file">The owner of data buffer.</param>
		/// <param name="reader">The decoding context.</param>
		internal override void ParseData(global::Vintasoft.Imaging.Codecs.Jbig2.Jbig2Page file, global::App.Resources.SegmentDecodingContext reader)
		{
			// The base parse runs first because the data buffer read next comes from it.
			base.ParseData(file, reader);

			byte[] databuffer = this.GetDataBuffer();

			var bitmapReader = ArithmeticDecoder.Create(databuffer, databuffer.Length, false);

			// The decoder here serves only as a bit reader over the segment data.
			this.table = ParseTable(bitmapReader);
		}

		/// <summary>
		/// Assigns the prefix codes to the lines of the table.
		/// </summary>
		/// <param name="table">The Huffman table.</param>
		internal static void AssignPrefixCodes(global::App.Resources.HuffmanTable table)
		{
			// Canonical prefix codes: within each length, codes go in list order.
			var symcodes = table.GetLines();

			var lenCount = new System.Collections.Generic.Dictionary<int, int>();

			int maxLen = -1;

			for (var i = 0; i < symcodes.Count; i++)
			{
				int codelength = symcodes[i].GetCodeLength();
				// The dictionary is used because lengths come from the data and may skip values.
				if (!lenCount.ContainsKey(codelength)) lenCount.Add(codelength, 0);
				lenCount[codelength]++;
				if (codelength > maxLen) maxLen = codelength;
			}

			// Lines of length 0 get no code and must not shift the first code of length 1.
			lenCount[0] = 0;

			uint i_start = 0;

			// If the table has no lines, maxLen stays -1, the array is empty and no code is
			// assigned.
			var firstcodes = new int[maxLen + 1];

			// Worked example: lengths 1, 2, 3, 3 give first codes 0, 2, 6 and codes 0, 10, 110,
			// 111.
			for (var curlen = 1; curlen <= maxLen; curlen++)
			{
				// step 3
				if (lenCount.ContainsKey(curlen - 1))
					firstcodes[curlen] = (firstcodes[curlen - 1] + lenCount[curlen - 1]) << 1;
				else
					firstcodes[curlen] = firstcodes[curlen - 1] << 1;

				i_start = (uint)firstcodes[curlen];

				// step 4
				for (var k = 0; k < symcodes.Count; k++)
				{
					if (symcodes[k].GetCodeLength() != curlen)
						continue;

					symcodes[k].SetCode(i_start);
					i_start++;
				}
			}
		}

		/// <summary>
		/// Parses the Huffman table.
		/// </summary>
		/// <param name="reader">Bit reader</param>
		private static global::App.Resources.HuffmanTable ParseTable(ArithmeticDecoder reader)
		{
			var result = new global::App.Resources.HuffmanTable();
			var symcodes = result.GetLines();

			// The flags give the bit widths used below for prefix lengths and range lengths.
			var flags = (byte)reader.ReadBits(8); // read flags

			result.SetFlags(new global::App.Resources.HuffmanTable.TableFlags(flags));

			result.SetLowValue((int)reader.ReadBits(32));
			result.SetHighValue((int)reader.ReadBits(32));
			
			global::App.Resources.HuffmanLine newsc;
			int currentValue = result.GetLowValue();

			// Each line covers 2^rangeLength values starting at currentValue. With low 0, high 8
			// and range lengths 2, 2, lines start at 0 and 4 and the loop stops at 8. If low is
			// not below high, no range lines are read.
			while (currentValue < result.GetHighValue())
			{
				newsc = new global::App.Resources.HuffmanLine();
				newsc.SetCodeLength((byte)reader.ReadBits((int)result.GetFlags().GetPrefixBits()));
				newsc.SetRangeLength((byte)reader.ReadBits((int)result.GetFlags().GetRangeBits()));
				newsc.SetIndex(currentValue);
				currentValue = (currentValue + (1 << newsc.GetRangeLength()));
				symcodes.Add(newsc);
			}

			// Lower and upper range lines follow the normal lines in this order. Their position in
			// the list fixes which codes they get among lines of equal length.
			byte lowerPrefixLength = (byte)reader.ReadBits((int)result.GetFlags().GetPrefixBits());
			var lowerRangeLine = new global::App.Resources.HuffmanLine();
			lowerRangeLine.SetCodeLength(lowerPrefixLength);
			lowerRangeLine.SetRangeLength(32);
			// The lower range line is indexed one below the low value, and the upper range line at
			// the high value.
			lowerRangeLine.SetIndex(result.GetLowValue() - 1);
			symcodes.Add((lowerRangeLine));
			result.SetLowerRangeLine(lowerRangeLine);

			byte upperPrefixLength = (byte)reader.ReadBits((int)result.GetFlags().GetPrefixBits());

			var upperRangeLine = new global::App.Resources.HuffmanLine();

			upperRangeLine.SetCodeLength(upperPrefixLength);
			upperRangeLine.SetRangeLength(32);
			upperRangeLine.SetIndex(result.GetHighValue());
			symcodes.Add((upperRangeLine));
			result.SetUpperRangeLine(upperRangeLine);

			global::App.Resources.HuffmanTable.TableFlags result_flags = result.GetFlags();

			// The out-of-band line keeps range length 0 and index 0 and is added last.
			if (result_flags.HasOutOfBand()) // table has an out-of-band value
			{
				byte oobPrefixLength = (byte)reader.ReadBits((int)result.GetFlags().GetPrefixBits());
				var outOfBandLine = new global::App.Resources.HuffmanLine();
				outOfBandLine.SetCodeLength(oobPrefixLength);
				symcodes.Add(outOfBandLine);
				result.SetOutOfBandLine(outOfBandLine);
			}

			// assign prefix codes
			AssignPrefixCodes(result);

			return result;
		}
	}
}
