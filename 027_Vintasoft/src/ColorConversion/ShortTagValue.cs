/*
 * Holds the value of a TIFF tag of signed 16-bit integers, read from a file source or built from a
 * short array. It adds views the other numeric tag values here lack: a sum, a single-item value, a
 * color palette, and the value as a 32- or 64-bit offset field in either byte order. The array
 * constructor packs up to two items, or four when offsetSize is 8, into dataOffset. GetOffset32
 * and GetOffset64 rebuild the offset field from the items for short counts and return dataOffset
 * for longer ones. Save writes arrays longer than the offset field holds.
 */
using System;
using System.IO;

namespace ColorConversion
{
	internal class ShortTagValue : TiffTagValue
	{
		internal ShortTagValue(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long count, long valueOffset) : base(source, offset, count, valueOffset)
		{
			if (!this.fitsInline)
			{
				// Two bytes per item: a count of 7 gives 14.
				base.SetLength(this.dataCount << 1);
			}
		}

		internal ShortTagValue(short[] values, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length)
		{
			this.values = values;
			if (values != null)
			{
				this.dataCount = values.Length;
				if (this.dataCount == 1L)
				{
					this.fitsInline = true;
					// The short is sign-extended, so -1 becomes dataOffset -1, not 0xFFFF.
					this.dataOffset = values[0];
				}
				else if (this.dataCount == 2L)
				{
					this.fitsInline = true;
					// The second item is shifted into bits 16 to 31 and the first is added: {1, 2}
					// gives 0x20001.
					this.dataOffset = values[0] + (values[1] << 16);
				}
				else if (this.dataCount == 3L && this.offsetSize == 8)
				{
					this.fitsInline = true;
					this.dataOffset = values[0] + (values[1] << 16) + values[2];
				}
				else if (this.dataCount == 4L && this.offsetSize == 8)
				{
					this.fitsInline = true;
					this.dataOffset = values[0] + (values[1] << 16) + values[2] + (values[3] << 16);
				}
			}
			base.SetSource(source);
			base.SetOffset(offset);
			base.SetLength(length);
		}

		internal ShortTagValue(ShortTagValue other) : base(other)
		{
			// The check loads other's value through GetValue before other.values is copied into a
			// new array.
			if (other.GetValue() != null)
			{
				this.values = new short[other.values.Length];
				Array.Copy(other.values, 0, this.values, 0, this.values.Length);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType GetDataType()
		{
			return Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType.SShort;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetValueSize()
		{
			return 2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override object GetValue()
		{
			// A single item comes back as a boxed short; otherwise the array or null is returned.
			short[] array = base.LoadValue<short[]>(ref this.values, true);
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
				// A count above (Length - dataOffset) / 2 whole items gives an empty array: 9
				// bytes left allow 4 items.
				if (!this.fitsInline && this.dataCount > (base.Source.Length - this.dataOffset) / 2L)
				{
					return new short[0];
				}
				base.Source.Position = base.Offset;
				short[] array = new short[this.dataCount];
				for (int i = 0; i < (int)this.dataCount; i++)
				{
					array[i] = base.Source.ReadInt16();
				}
				result = array;
			}
			return result;
		}

		internal override int GetSum()
		{
			// Items are added as signed values, so {3, -1} sums to 2; if nothing loads, the sum is
			// 0.
			short[] array = base.LoadValue<short[]>(ref this.values, false);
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
			short[] array = base.LoadValue<short[]>(ref this.values, false);
			if (array == null)
			{
				return 0;
			}
			return array[0];
		}

		/// <summary>
		/// Same red/green/blue layout as the unsigned colormap; components are taken as unsigned
		/// 16-bit values.
		/// </summary>
		internal override Vintasoft.Imaging.Palette ToPalette()
		{
			short[] array = base.LoadValue<short[]>(ref this.values, false);
			// A missing array, an empty one, or one whose length is not a multiple of three, such
			// as 767 items, gives an empty palette.
			if (array == null || array.Length == 0 || array.Length % 3 != 0)
			{
				return new Vintasoft.Imaging.Palette();
			}
			// Items are laid out as all reds, then all greens, then all blues. For example, 768
			// items give 256 colors, with reds at 0 to 255, greens at 256 to 511 and blues at 512
			// to 767.
			int colorCount = array.Length / 3;
			int[] colors = new int[colorCount];
			int sourceIndex = 0;
			// -16777216 is 0xFF000000, a fully opaque alpha byte set in every color.
			int opaqueAlpha = -16777216;
			for (int i = 0; i < colorCount; i++)
			{
				colors[i] = (opaqueAlpha | array[sourceIndex++] >> 8 << 16);
			}
			for (int j = 0; j < colorCount; j++)
			{
				// Green keeps the top 8 bits of each item read as ushort, placed in bits 8 to 15:
				// 0xABCD contributes 0xAB00.
				colors[j] |= (ushort)array[sourceIndex++] >> 8 << 8;
			}
			for (int k = 0; k < colorCount; k++)
			{
				// Blue's top byte lands in bits 0 to 7.
				colors[k] |= (ushort)array[sourceIndex++] >> 8;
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
			short[] array = this.values;
			if (array == null)
			{
				// The source position is saved before LoadValue and restored after it, so a caller
				// reading the source keeps its place.
				long position = base.Source.Position;
				array = base.LoadValue<short[]>(ref this.values, false);
				base.Source.Position = position;
			}
			uint result = 0U;
			if (this.dataCount == 1L)
			{
				// For a single item 0x0102, big-endian puts it in the high half, giving
				// 0x01020000; little-endian gives 0x00000102.
				if (bigEndian)
				{
					result = (uint)(array[0] << 16);
				}
				else
				{
					result = (uint)array[0];
				}
			}
			else if (bigEndian)
			{
				// Big-endian puts array[0] high and array[1] low; the low item is cast to ushort
				// so a negative value does not borrow from the high half. For example, {1, 2}
				// gives 0x00010002.
				result = (uint)((ushort)array[1] + (array[0] << 16));
			}
			else
			{
				// Little-endian reverses the halves: {1, 2} gives 0x00020001.
				result = (uint)((ushort)array[0] + (array[1] << 16));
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
			short[] array = this.values;
			long result;
			if (array == null)
			{
				long position = base.Source.Position;
				array = base.LoadValue<short[]>(ref this.values, false);
				base.Source.Position = position;
			}
			// Big-endian fills the field from the top, with the first item in bits 48 to 63;
			// little-endian fills it from the bottom. Lower parts are cast to ushort so negatives
			// do not carry upward. For example, {1, 2} gives 0x0001000200000000 big-endian and
			// 0x20001 little-endian.
			long count = this.dataCount;
			if (count <= 4L && count >= 1L)
			{
				switch ((int)(count - 1L))
				{
				case 0:
					if (bigEndian)
					{
						result = (long)array[0] << 48;
					}
					else
					{
						result = array[0];
					}
					break;
				case 1:
					if (bigEndian)
					{
						result = ((long)(ushort)array[1] << 32) + ((long)array[0] << 48);
					}
					else
					{
						result = (ushort)array[0] + ((long)array[1] << 16);
					}
					break;
				case 2:
					if (bigEndian)
					{
						result = ((long)(ushort)array[2] << 16) + ((long)(ushort)array[1] << 32) + ((long)array[0] << 48);
					}
					else
					{
						result = (ushort)array[0] + ((long)(ushort)array[1] << 16) + ((long)array[2] << 32);
					}
					break;
				case 3:
					if (bigEndian)
					{
						result = (ushort)array[3] + (((long)((ushort)array[2]) << 16)) + (((long)((ushort)array[1]) << 32)) + (((long)array[0] << 48));
					}
					else
					{
						result = (ushort)array[0] + ((long)(ushort)array[1] << 16) + ((long)(ushort)array[2] << 32) + ((long)array[3] << 48);
					}
					break;
				default:
					return 0L;
				}
				return result;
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
			short[] array = this.values;
			if (array == null)
			{
				array = base.LoadValue<short[]>(ref this.values, false);
			}
			long newDataOffset = base.AllocateDataOffset(source);
			source.Position = newDataOffset;
			for (int i = 0; i < array.Length; i++)
			{
				source.WriteInt16(array[i]);
			}
			// dataOffset and the length are updated only after every item is written at the
			// allocated position.
			this.dataOffset = newDataOffset;
			base.SetLength(this.GetByteSize());
			base.OnSaved(new Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs(source, newDataOffset));
		}

		private short[] values;
	}
}
