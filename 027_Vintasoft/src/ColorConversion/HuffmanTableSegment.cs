/*
 * Reads, validates and writes a DHT marker segment holding any number of Huffman tables. Each
 * table is a class/id byte, sixteen code-length counts, and the code values those counts add up
 * to. ReadHeader builds the SegmentReader list and GetLength recomputes the size from it. IsValid
 * compares that size with the declared length, and Write emits the tables in the same layout.
 */
namespace ColorConversion
{
	using System.Collections.Generic;
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

	/// <summary>
	/// DHT_ marker segment.
	/// </summary>
	internal partial class HuffmanTableSegment : JpegSegment
	{
		#region Fields

		List<SegmentReader> tables;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HuffmanTableSegment"/> class.
		/// </summary>
		internal HuffmanTableSegment()
			: base(JpegMarker.DHT)
		{
			// Only the in-memory constructor creates the list here; a segment built from a stream
			// gets its list only when ReadHeader runs.
			tables = new List<SegmentReader>();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="HuffmanTableSegment"/> class.
		/// </summary>
		internal HuffmanTableSegment(ImageFileSource source)
			: base(source, JpegMarker.DHT)
		{
		}

		#endregion

		#region Properties

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetLength()
		{
			int segmentLength = 2;

			for (int i = 0; i < GetTables().Count; i++)
			{
				// Each table costs its class/id byte and sixteen count bytes, plus one byte per
				// code value: one table whose counts sum to 12 gives 2 + 17 + 12 = 31.
				segmentLength += 1 + 16;
				for (int j = 0; j < 16; j++)
					segmentLength += GetTables()[i].GetCodeCounts()[j];
			}

			return segmentLength;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal List<SegmentReader> GetTables()
		{
			return tables;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetTables(List<SegmentReader> value)
		{
			tables = value;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads this segment from stream.
		/// </summary>
		internal override void ReadHeader()
		{
			base.ReadHeader();

			tables = new List<SegmentReader>();
			// Tables are read until the bytes consumed since startPosition reach the declared
			// length.
			while (source.Position - startPosition < length)
			{
				byte value = source.ReadByte();
				BinaryFlag tableClass = (BinaryFlag)((byte)(value >> 4));
				byte tableId = (byte)(value & 0x0F);
				SegmentReader table = new SegmentReader(tableClass, tableId);
				tables.Add(table);

				int valueCount = 0;
				for (int i = 0; i < 16; i++)
				{
					table.GetCodeCounts()[i] = source.ReadByte();
					valueCount += table.GetCodeCounts()[i];
				}

				table.SetCodeValues(new byte[valueCount]);
				for (int i = 0; i < valueCount; i++)
					table.GetCodeValues()[i] = source.ReadByte();
			}
		}

		internal override bool IsValid()
		{
			if (length != GetLength())
				return false;

			foreach (SegmentReader table in tables)
			{
				if (((byte)(table.GetTableClass())) > 1 || table.GetTableId() > 3)
					return false;
			}

			return true;
		}

		internal override void Write(ImageFileSource destination)
		{
			base.Write(destination);

			byte n;
			foreach (SegmentReader table in tables)
			{
				n = (byte)((byte)table.GetTableClass() << 4 | table.GetTableId());
				destination.WriteByte(n);
				destination.WriteBytes(table.GetCodeCounts());
				destination.WriteBytes(table.GetCodeValues());
			}
		}

		#endregion

	}
}
