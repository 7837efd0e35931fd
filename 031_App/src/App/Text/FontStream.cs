using System;
using System.IO;

namespace App.Text
{
	/// <summary>
	/// Big-endian reader over the bytes of a font program (OpenType/TrueType data types).
	/// </summary>
	internal class FontStream
	{
		private byte[] data;

		private uint position;

		internal FontStream(byte[] bytes)
		{
			data = bytes;
		}

		/// <summary>The bytes of the font program.</summary>
		internal byte[] GetData()
		{
			return data;
		}

		/// <summary>The length of the font program.</summary>
		internal uint GetLength()
		{
			return (uint)data.Length;
		}

		/// <summary>The current position.</summary>
		internal uint GetPosition()
		{
			return position;
		}

		/// <summary>Moves to a position.</summary>
		internal void SetPosition(uint value)
		{
			position = value;
		}

		/// <summary>Reads a uint8.</summary>
		internal byte ReadByte()
		{
			return data[position++];
		}

		/// <summary>Reads a uint16.</summary>
		internal ushort ReadUInt16()
		{
			ushort value = (ushort)((data[position] << 8) | data[position + 1]);
			position += 2;
			return value;
		}

		/// <summary>Reads an int16.</summary>
		internal short ReadInt16()
		{
			return (short)ReadUInt16();
		}

		/// <summary>Reads a uint32.</summary>
		internal uint ReadUInt32()
		{
			uint value = ((uint)data[position] << 24) | ((uint)data[position + 1] << 16) | ((uint)data[position + 2] << 8) | data[position + 3];
			position += 4;
			return value;
		}

		/// <summary>Reads an FWORD.</summary>
		internal FontBlock ReadFWord()
		{
			return new FontBlock(ReadInt16());
		}
	}

	/// <summary>
	/// Big-endian writer of font program data.
	/// </summary>
	internal class FontStreamWriter
	{
		private Stream stream;

		internal FontStreamWriter(Stream output)
		{
			stream = output;
		}

		internal void Write(ushort value)
		{
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		internal void Write(short value)
		{
			Write((ushort)value);
		}

		internal void Write(uint value)
		{
			Write((ushort)(value >> 16));
			Write((ushort)value);
		}

		internal void Write(FontBlock value)
		{
			Write(value.Value);
		}

		/// <summary>Copies bytes.</summary>
		internal void WriteBytes(byte[] buffer, int offset, int count)
		{
			stream.Write(buffer, offset, count);
		}
	}

	/// <summary>
	/// An FWORD value (int16 in font design units).
	/// </summary>
	internal struct FontBlock
	{
		internal short Value;

		internal FontBlock(short value)
		{
			Value = value;
		}
	}

	/// <summary>
	/// An FWORD value of the hhea table (descender).
	/// </summary>
	internal struct FontBlockTable
	{
		internal short Value;

		internal FontBlockTable(short value)
		{
			Value = value;
		}
	}

	/// <summary>
	/// A Fixed (16.16) value or version number.
	/// </summary>
	internal struct TableSpan
	{
		internal uint Value;

		internal TableSpan(uint value)
		{
			Value = value;
		}
	}

	/// <summary>
	/// Simple glyph point flags (TrueType 'glyf' table).
	/// </summary>
	[Flags]
	internal enum GlyphPointFlag : byte
	{
		OnCurve = 1,
		XShortVector = 2,
		YShortVector = 4,
		Repeat = 8,
		XIsSameOrPositive = 16,
		YIsSameOrPositive = 32,
	}

	/// <summary>
	/// Composite glyph component flags (TrueType 'glyf' table).
	/// </summary>
	[Flags]
	internal enum GlyphFlag : ushort
	{
		ArgsAreWords = 0x1,
		ArgsAreXYValues = 0x2,
		HasScale = 0x8,
		MoreComponents = 0x20,
		HasXYScale = 0x40,
		HasTwoByTwo = 0x80,
		HasInstructions = 0x100,
		UseMyMetrics = 0x200,
	}
}
