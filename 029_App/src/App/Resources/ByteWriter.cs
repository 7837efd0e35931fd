/*
 * Collects bytes in a growing list, with the most significant byte first; ToArray returns
 * everything written so far as an array.
 */
using System.Collections.Generic;

namespace App.Resources 
{
	/// <summary>
	/// Writes values to a byte buffer in big-endian order.
	/// </summary>
	internal class ByteWriter
	{
		List<byte> data = new List<byte>();

		internal void Write(short value, int count)
		{
			// Byte i is shifted by 8*(count-1-i): for value 0x1234 and count 2, the bytes are 0x12
			// then 0x34.
			for (int i = 0; i < count; i++)
				this.data.Add((byte)((value >> (8 * (count - 1 - i))) & 0xff));
		}
		internal void Write(ushort value, int count)
		{
			for (int i = 0; i < count; i++)
				this.data.Add((byte)((value >> (8 * (count - 1 - i))) & 0xff));
		}
		internal void WriteInt32(int value, int count)
		{
			for (int i = 0; i < count; i++)
				this.data.Add((byte)((value >> (8 * (count - 1 - i))) & 0xff));
		}
		internal void Write(uint value, int count)
		{
			for (int i = 0; i < count; i++)
				this.data.Add((byte)((value >> (8 * (count - 1 - i))) & 0xff));
		}
		/// <summary>
		/// Writes the first count characters, keeping the low byte of each; a count longer than the
		/// string throws.
		/// </summary>
		internal void Write(string value, int count)
		{
			for (int i = 0; i < count; i++)
				this.data.Add((byte)value[i]);
		}
		internal void WriteByte(byte value)
		{
			this.data.Add(value);
		}
		internal void WriteBytes(byte[] value)
		{
			this.data.AddRange(value);
		}
		/// <summary>
		/// Each signed byte is reinterpreted, so -1 is stored as 0xFF.
		/// </summary>
		internal void WriteSBytes(sbyte[] value)
		{
			foreach(var b in value)
				this.data.Add((byte)b);
		}
		internal byte[] ToArray()
		{ 
			return this.data.ToArray(); 
		}
	}
}
