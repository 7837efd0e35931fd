/*
 * Format 4 cmap subtable that maps 16-bit codes through segments of consecutive codes. ReadData
 * parses the stream arrays into the mapping. GetLength rebuilds the header and arrays from the
 * mapping, and Serialize writes them, so GetLength must run before Serialize.
 */
using System;
using System.Collections.Generic;

namespace App.Text
{
	internal class SegmentCMapSubtable : CMapSubtable
	{
		private ushort[] segmentData;

		private short[] idDeltas;

		private ushort[] rangeData;

		private ushort subtableLength;

		internal SegmentCMapSubtable(FontStream source, uint offset)
			: base(source, offset, 4)
		{
		}

		internal SegmentCMapSubtable(ushort language, Dictionary<uint, uint> codes)
			: base(4, language, codes)
		{
		}

		internal override void ReadData()
		{
			ushort tableLength = GetStream().ReadUInt16();
			SetLength(tableLength);
			SetLanguage(GetStream().ReadUInt16());
			int segCountX2 = GetStream().ReadUInt16();
			int segCount = (ushort)(segCountX2 >> 1);
			// The three header words after the segment count are read only to advance the stream.
			GetStream().ReadUInt16();
			GetStream().ReadUInt16();
			GetStream().ReadUInt16();
			ushort[] endCodes = new ushort[segCount];
			int i;
			for (i = 0; i < segCount; i++)
			{
				endCodes[i] = GetStream().ReadUInt16();
			}
			FontStream stream = GetStream();
			stream.SetPosition(stream.GetPosition() + 2);
			ushort[] startCodes = new ushort[segCount];
			int j;
			for (j = 0; j < segCount; j++)
			{
				startCodes[j] = GetStream().ReadUInt16();
			}
			short[] deltas = new short[segCount];
			int k;
			for (k = 0; k < segCount; k++)
			{
				deltas[k] = GetStream().ReadInt16();
			}
			// Start of the range offset array; each nonzero offset is measured from its own entry
			// in this array.
			uint rangeOffsetPosition = GetStream().GetPosition();
			ushort[] rangeOffsets = new ushort[segCount];
			for (int l = 0; l < segCount; l++)
			{
				rangeOffsets[l] = GetStream().ReadUInt16();
			}
			for (int m = 0; m < segCount; m++)
			{
				uint start = startCodes[m];
				uint code = start;
				uint end = endCodes[m];
				if (code == 65535)
				{
					continue;
				}
				if (rangeOffsets[m] != 0)
				{
					// Seeks to this segment's glyph ids: the position of its own range offset
					// entry (base plus m*2) plus the stored offset. For m = 0, offset 6 and base
					// 100, reading starts at 106.
					GetStream().SetPosition(rangeOffsets[m] + 2 * (code - start) + rangeOffsetPosition + (uint)(m * 2));
					for (; code <= end; code++)
					{
						ushort value = GetStream().ReadUInt16();
						// Glyph 0 stays 0; any other id is shifted by the segment delta with
						// 16-bit wraparound.
						if (value != 0)
						{
							value = (ushort)(value + deltas[m]);
						}
						GetMapping()[code] = value;
					}
					continue;
				}
				// Direct segments compute (code + delta) mod 65536, so code 65 with delta -29 maps
				// to 36.
				short delta = deltas[m];
				for (; code <= end; code++)
				{
					ushort value2 = (ushort)(code + delta);
					GetMapping()[code] = value2;
				}
			}
		}

		internal override bool GetGlyphIndex(out uint glyphIndex)
		{
			glyphIndex = GetLanguage();
			return true;
		}

		internal override void Serialize(FontStreamWriter writer)
		{
			for (int i = 0; i < segmentData.Length; i++)
			{
				writer.Write(segmentData[i]);
			}
			for (int j = 0; j < idDeltas.Length; j++)
			{
				writer.Write(idDeltas[j]);
			}
			for (int k = 0; k < rangeData.Length; k++)
			{
				writer.Write(rangeData[k]);
			}
		}

		internal override uint GetLength()
		{
			BuildArrays();
			return subtableLength;
		}

		/// <summary>
		/// Derives the header and arrays from the sorted codes, counting a closing 65535 segment.
		/// For two runs, segCount is 3, searchRange is 2*2^floor(log2 3) = 4, entrySelector is 1
		/// and rangeShift is 2. The length is 16 header and pad bytes, plus 8 per segment, plus 2
		/// per listed glyph id; that is 40 bytes when no ids are listed.
		/// </summary>
		private void BuildArrays()
		{
			List<uint> codes = new List<uint>(GetMapping().Keys);
			codes.Sort();
			ushort format = 4;
			ushort segCount = (ushort)(CountSegments(codes) + 1);
			ushort searchRange = (ushort)(2.0 * Math.Pow(2.0, Math.Truncate(Math.Log(segCount, 2.0))));
			ushort entrySelector = (ushort)Math.Log(searchRange / 2, 2.0);
			ushort rangeShift = (ushort)(2 * segCount - searchRange);
			ushort reservedPad = 0;
			SplitSegments(codes, out List<uint> startCodes, out List<uint> endCodes);
			ComputeDeltas(startCodes, endCodes, out List<int> deltas, out List<uint> rangeOffsets, out List<uint> glyphIds);
			subtableLength = (ushort)(16 + segCount * 2 * 4 + 2 * glyphIds.Count);
			List<ushort> segmentValues = new List<ushort>();
			List<short> deltaValues = new List<short>();
			List<ushort> rangeValues = new List<ushort>();
			segmentValues.Add(format);
			segmentValues.Add(subtableLength);
			segmentValues.Add((ushort)GetLanguage());
			segmentValues.Add((ushort)(segCount * 2));
			segmentValues.Add(searchRange);
			segmentValues.Add(entrySelector);
			segmentValues.Add(rangeShift);
			foreach (uint endCode in endCodes)
			{
				segmentValues.Add((ushort)endCode);
			}
			segmentValues.Add(reservedPad);
			foreach (uint startCode in startCodes)
			{
				segmentValues.Add((ushort)startCode);
			}
			foreach (int delta in deltas)
			{
				deltaValues.Add((short)delta);
			}
			foreach (uint rangeOffset in rangeOffsets)
			{
				rangeValues.Add((ushort)rangeOffset);
			}
			foreach (uint glyphId in glyphIds)
			{
				rangeValues.Add((ushort)glyphId);
			}
			segmentData = segmentValues.ToArray();
			idDeltas = deltaValues.ToArray();
			rangeData = rangeValues.ToArray();
		}

		private ushort CountSegments(List<uint> codes)
		{
			if (codes.Count == 0)
			{
				return 0;
			}
			ushort result = 1;
			uint previous = codes[0];
			for (int i = 1; i < codes.Count; i++)
			{
				if (codes[i] - previous > 1)
				{
					result++;
				}
				previous = codes[i];
			}
			return result;
		}

		/// <summary>
		/// Splits ascending codes into runs and appends a closing 65535 segment. For example, [65,
		/// 66, 67, 70] gives starts [65, 70, 65535] and ends [67, 70, 65535].
		/// </summary>
		private void SplitSegments(List<uint> codes, out List<uint> startCodes, out List<uint> endCodes)
		{
			startCodes = new List<uint>();
			endCodes = new List<uint>();
			if (codes.Count == 0)
			{
				return;
			}
			uint previous = codes[0];
			startCodes.Add(codes[0]);
			for (int i = 1; i < codes.Count; i++)
			{
				if (codes[i] - previous > 1)
				{
					endCodes.Add(previous);
					startCodes.Add(codes[i]);
				}
				previous = codes[i];
			}
			endCodes.Add(previous);
			startCodes.Add(65535u);
			endCodes.Add(65535u);
		}

		/// <summary>
		/// For every segment except the last, a delta is stored when each code maps to the code
		/// plus the first code's offset. Otherwise the segment's glyph ids are appended to the
		/// trailing list.
		/// </summary>
		private void ComputeDeltas(List<uint> startCodes, List<uint> endCodes, out List<int> deltas, out List<uint> rangeOffsets, out List<uint> glyphIds)
		{
			deltas = new List<int>();
			rangeOffsets = new List<uint>();
			glyphIds = new List<uint>();
			if (startCodes.Count == 0)
			{
				return;
			}
			for (int i = 0; i < startCodes.Count - 1; i++)
			{
				bool isContiguous = true;
				// The uint subtraction wraps, and the cast to int recovers a negative delta: start
				// 65 mapped to 36 gives -29.
				int delta = (int)(GetMapping()[startCodes[i]] - startCodes[i]);
				for (uint code = startCodes[i] + 1; code <= endCodes[i]; code++)
				{
					if ((int)GetMapping()[code] - code != delta)
					{
						isContiguous = false;
						break;
					}
				}
				if (isContiguous)
				{
					deltas.Add(delta);
					rangeOffsets.Add(0u);
					continue;
				}
				deltas.Add(0);
				// This is the byte distance from the segment's range offset entry to its first
				// glyph id: the entries left in the offset array plus the ids already listed. With
				// 3 segments, i = 0 and no ids yet, it is 6.
				rangeOffsets.Add((uint)(2 * (startCodes.Count - i + glyphIds.Count)));
				glyphIds.AddRange(GetGlyphRange(startCodes[i], endCodes[i]));
			}
			// The closing segment gets delta 1, so code 65535 wraps to glyph 0.
			deltas.Add(1);
			rangeOffsets.Add(0u);
		}

		private List<uint> GetGlyphRange(uint firstCode, uint lastCode)
		{
			List<uint> list = new List<uint>();
			for (uint code = firstCode; code <= lastCode; code++)
			{
				list.Add(GetMapping()[code]);
			}
			return list;
		}
	}
}
