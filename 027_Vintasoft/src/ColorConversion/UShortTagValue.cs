/*
 * Holds the value of a TIFF tag of unsigned 16-bit integers, read from a file source or built from
 * one ushort or a ushort array. It offers a sum, a single-item value, a color palette, and the
 * value as a 32- or 64-bit offset field in either byte order. The array constructor packs up to
 * two items, or four when offsetSize is 8, into dataOffset. GetOffset32 and GetOffset64 rebuild
 * the field from loaded items for short counts and return dataOffset otherwise. Save writes longer
 * arrays to a newly allocated position.
 */
using System;
using System.IO;

namespace ColorConversion
{
	internal class UShortTagValue : TiffTagValue
	{
		internal UShortTagValue(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long count, long valueOffset) : base(source, offset, count, valueOffset)
		{
			if (!this.fitsInline)
			{
				// Two bytes per item: a count of 7 gives 14.
				base.SetLength(this.dataCount << 1);
			}
		}

		/// <summary>
		/// The single value is wrapped in a one-item array, so it takes the single-item inline path
		/// of the array constructor.
		/// </summary>
		internal UShortTagValue(ushort value, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length) : this(new ushort[]
		{
			value
		}, source, offset, length)
		{
		}

		internal UShortTagValue(ushort[] values, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length)
		{
			this.values = values;
			if (values != null)
			{
				this.dataCount = values.Length;
				if (this.dataCount == 1L)
				{
					this.fitsInline = true;
					// The item is zero-extended, so 65535 stays 65535.
					this.dataOffset = (long)((ulong)values[0]);
				}
				else if (this.dataCount == 2L)
				{
					this.fitsInline = true;
					// The second item is shifted into bits 16 to 31: {1, 2} gives 0x20001.
					this.dataOffset = values[0] + (values[1] << 16);
				}
				else if (this.dataCount == 3L && this.offsetSize == 8)
				{
					this.fitsInline = true;
					// With an 8-byte field, items fill 16-bit slots upward from bit 0: {1, 2, 3}
					// gives 0x0000000300020001.
					this.dataOffset = (long)(values[0] + ((ulong)values[1] << 16) + ((ulong)values[2] << 32));
				}
				else if (this.dataCount == 4L && this.offsetSize == 8)
				{
					this.fitsInline = true;
					// A fourth item takes bits 48 to 63, so all 8 bytes are used.
					this.dataOffset = (long)(values[0] + ((ulong)values[1] << 16) + ((ulong)values[2] << 32) + ((ulong)values[3] << 48));
				}
			}
			base.SetSource(source);
			base.SetOffset(offset);
			base.SetLength(length);
		}

		internal UShortTagValue(UShortTagValue other) : base(other)
		{
			// The check loads other's value through GetValue before other.values is copied into a
			// new array.
			if (other.GetValue() != null)
			{
				this.values = new ushort[other.values.Length];
				Array.Copy(other.values, 0, this.values, 0, this.values.Length);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType GetDataType()
		{
			return Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType.Short;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetValueSize()
		{
			return 2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override object GetValue()
		{
			// A single item comes back as a boxed ushort; otherwise the array or null is returned.
			ushort[] array = base.LoadValue<ushort[]>(ref this.values, true);
			if (array != null && array.Length == 1)
			{
				return array[0];
			}
			return array;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetByteSize()
		{
			if (this.values == null)
			{
				return 0;
			}
			return this.values.Length << 1;
		}

		internal override object GetStoredValue()
		{
			object result;
			lock (base.Source.Stream)
			{
				// An out-of-line count above (Length - dataOffset) / 2 whole items gives an empty
				// array instead of reading past the end.
				if (!this.fitsInline && this.dataCount > (base.Source.Length - this.dataOffset) / 2L)
				{
					return new ushort[0];
				}
				base.Source.Position = base.Offset;
				ushort[] array = new ushort[this.dataCount];
				for (int i = 0; i < (int)this.dataCount; i++)
				{
					array[i] = base.Source.ReadUInt16();
				}
				result = array;
			}
			return result;
		}

		internal override int GetSum()
		{
			// Items are summed as unsigned values into an int: {65535, 1} gives 65536. If nothing
			// loads, the result is 0.
			ushort[] array = base.LoadValue<ushort[]>(ref this.values, false);
			if (array == null)
			{
				return 0;
			}
			int sum = 0;
			for (int i = 0; i < array.Length; i++)
			{
				sum += array[i];
			}
			return sum;
		}

		internal override int GetFirstValue()
		{
			// Only a tag with exactly one item has a first value; any other count gives 0 without
			// loading.
			if (this.dataCount != 1L)
			{
				return 0;
			}
			ushort[] array = base.LoadValue<ushort[]>(ref this.values, false);
			if (array == null)
			{
				return 0;
			}
			return array[0];
		}

		internal override Vintasoft.Imaging.Palette ToPalette()
		{
			ushort[] array = base.LoadValue<ushort[]>(ref this.values, false);
			// A missing array, an empty one, or one whose length is not a multiple of three gives
			// an empty palette.
			if (array == null || array.Length == 0 || array.Length % 3 != 0)
			{
				return new Vintasoft.Imaging.Palette();
			}
			// Items are laid out as all reds, then all greens, then all blues, each run colorCount
			// long.
			int colorCount = array.Length / 3;
			int[] colors = new int[colorCount];
			int sourceIndex = 0;
			// -16777216 is 0xFF000000, an opaque alpha byte set in every color.
			int opaqueAlpha = -16777216;
			for (int i = 0; i < colorCount; i++)
			{
				// Each channel keeps the top 8 bits of its item. Red 0xFF00, green 0x8000 and blue
				// 0x0000 give 0xFFFF8000.
				colors[i] = (opaqueAlpha | (array[sourceIndex++] >> 8 << 16));
			}
			for (int j = 0; j < colorCount; j++)
			{
				colors[j] |= (array[sourceIndex++] >> 8 << 8);
			}
			for (int k = 0; k < colorCount; k++)
			{
				colors[k] |= array[sourceIndex++] >> 8;
			}
			return new Vintasoft.Imaging.Palette(colors);
		}

		internal override uint GetOffset32(bool bigEndian)
		{
			if (this.dataCount == 0L)
			{
				return 0U;
			}
			// More than two items cannot fill a 4-byte field, so dataOffset truncated to 32 bits
			// is returned.
			if (this.dataCount > 2L)
			{
				return (uint)this.dataOffset;
			}
			ushort[] array = this.values;
			if (array == null)
			{
				// The source position is saved before LoadValue and restored after it, so a caller
				// reading the source keeps its place.
				long position = base.Source.Position;
				array = base.LoadValue<ushort[]>(ref this.values, false);
				base.Source.Position = position;
			}
			uint result = 0U;
			if (this.dataCount == 1L)
			{
				// For a single item 0x0102, big-endian places it in the high half, giving
				// 0x01020000; little-endian gives 0x00000102.
				if (bigEndian)
				{
					result = (uint)array[0] << 16;
				}
				else
				{
					result = array[0];
				}
			}
			else if (bigEndian)
			{
				// Big-endian puts array[0] high: {1, 2} gives 0x00010002, and little-endian below
				// gives 0x00020001.
				result = ((uint)array[0] << 16) + array[1];
			}
			else
			{
				result = ((uint)array[1] << 16) + array[0];
			}
			return result;
		}

		internal override long GetOffset64(bool bigEndian)
		{
			if (this.dataCount == 0L)
			{
				return 0L;
			}
			// More than four items cannot fill an 8-byte field, so dataOffset is returned as
			// stored.
			if (this.dataCount > 4L)
			{
				return this.dataOffset;
			}
			ushort[] array = this.values;
			if (array == null)
			{
				long position = base.Source.Position;
				array = base.LoadValue<ushort[]>(ref this.values, false);
				base.Source.Position = position;
			}
			// Big-endian fills the field from the top, with the first item in bits 48 to 63;
			// little-endian fills it from bit 0. For example, {1, 2, 3} gives 0x0001000200030000
			// big-endian and 0x0000000300020001 little-endian.
			long count = this.dataCount;
			if (count <= 4L && count >= 1L)
			{
				switch ((int)(count - 1L))
				{
				case 0:
					if (bigEndian)
					{
						return (long)array[0] << 48;
					}
					return (long)((ulong)array[0]);
				case 1:
					if (bigEndian)
					{
						return ((long)array[1] << 32) + ((long)array[0] << 48);
					}
					return (long)(array[0] + ((ulong)array[1] << 16));
				case 2:
					if (bigEndian)
					{
						return ((long)array[2] << 16) + ((long)array[1] << 32) + ((long)array[0] << 48);
					}
					return (long)(array[0] + ((ulong)array[1] << 16) + ((ulong)array[2] << 32));
				case 3:
					if (bigEndian)
					{
						return array[3] + (((long)array[2] << 16)) + (((long)array[1] << 32)) + (((long)array[0] << 48));
					}
					return (long)(array[0] + ((ulong)array[1] << 16) + ((ulong)array[2] << 32) + ((ulong)array[3] << 48));
				}
			}
			return 0L;
		}

		public override void Save(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
		{
			if (((TiffFileSource)source).GetFileVersion() == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion.StandardTIFF)
			{
				// Up to two items in standard TIFF, or four in other versions, return without
				// writing.
				if (this.dataCount <= 2L)
				{
					return;
				}
			}
			else if (this.dataCount <= 4L)
			{
				return;
			}
			base.OnSaving(EventArgs.Empty);
			ushort[] array = this.values;
			if (array == null)
			{
				array = base.LoadValue<ushort[]>(ref this.values, false);
			}
			long newDataOffset = base.AllocateDataOffset(source);
			source.Position = newDataOffset;
			for (int i = 0; i < array.Length; i++)
			{
				source.WriteUInt16(array[i]);
			}
			// dataOffset and the length change only after all items are written, and OnSaved then
			// reports the new position.
			this.dataOffset = newDataOffset;
			base.SetLength(this.GetByteSize());
			base.OnSaved(new Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs(source, newDataOffset));
		}

		private ushort[] values;
	}
}
