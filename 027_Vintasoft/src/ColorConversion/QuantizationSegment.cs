/*
 * Reads, validates and writes a DQT marker segment holding one or more quantization tables of 64
 * entries each. ReadHeader fills the table list, and GetLength recomputes the size from each
 * table's precision. IsValid compares that size with the declared length and checks the ranges,
 * and Write emits the same layout.
 */
namespace ColorConversion
{
	using System.Collections.Generic;
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

	/// <summary>
	/// <b>DQT</b> marker segment.
	/// </summary>
	internal class QuantizationSegment : JpegSegment
	{
		#region Fields

		List<QuantizationTable> tables;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QuantizationSegment"/> class.
		/// </summary>
		internal QuantizationSegment()
			: base(JpegMarker.DQT)
		{
			tables = new List<QuantizationTable>();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="QuantizationSegment"/> class.
		/// </summary>
		internal QuantizationSegment(ImageFileSource source)
			: base(source, JpegMarker.DQT)
		{
		}

		#endregion

		#region Properties

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetLength()
		{
			int segmentLength = 2;

			for (int i = 0; i < GetTables().Count; i++)
				segmentLength += 1 + 64 + 64 * GetTables()[i].GetPrecision();

			return segmentLength;
		}

		/// <summary>
		/// Gets quantization tables.
		/// </summary>
		/// <value>The quantization tables</value>
		[System.Runtime.CompilerServices.SpecialName]
		internal List<QuantizationTable> GetTables()
		{
			return tables;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetTables(List<QuantizationTable> value)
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

			tables = new List<QuantizationTable>();
			// The loop keeps reading tables while the bytes consumed since startPosition are below
			// the declared length.
			while (source.Position - startPosition < length)
			{
				QuantizationTable table = new QuantizationTable();
				tables.Add(table);

				// The high nibble is the precision and the low nibble the table id.
				byte num = source.ReadByte();
				table.SetPrecision((byte)(num >> 4));
				table.SetTableId((byte)(num & 0x0F));

				// Values are held as ushort for both precisions, so one array type covers 8-bit
				// and 16-bit tables.
				table.SetValues(new ushort[64]);

				for (int j = 0; j < 64; j++)
				{
					if (table.GetPrecision() == 0)
						table.GetValues()[j] = source.ReadByte();
					else
						table.GetValues()[j] = source.ReadUInt16();
				}
			}
		}

		internal override bool IsValid()
		{
			if (length != GetLength())
				return false;

			foreach (QuantizationTable quantizationTable in tables)
			{
				if (quantizationTable.GetPrecision() > 1 || quantizationTable.GetTableId() > 3)
					return false;
			}

			return true;
		}

		internal override void Write(ImageFileSource destination)
		{
			base.Write(destination);
			byte num;
			foreach (QuantizationTable table in tables)
			{
				num = (byte)(table.GetPrecision() << 4 | table.GetTableId());

				destination.WriteByte(num);
				for (int i = 0; i < 64; i++)
				{
					// Uses the same precision test as ReadHeader, so each table is written with
					// the value width it was read with.
					if (table.GetPrecision() == 0)
						destination.WriteByte((byte)table.GetValues()[i]);
					else
						destination.WriteUInt16(table.GetValues()[i]);
				}
			}
		}

		#endregion

	}
}
