/*
 * Holds the value of a TIFF tag of unsigned 32-bit integers, read from a file source or built from
 * a uint array. The file constructor sets the out-of-line length to four bytes per item. The array
 * constructor packs one item, or two when offsetSize is 8, into dataOffset and marks the value
 * inline. GetValue unwraps a single item to a boxed uint, and GetStoredValue reads all items in
 * one call under a lock on the source stream. Save writes arrays longer than the offset field
 * holds to a newly allocated position.
 */
using System;
using System.IO;
using System.Threading;

namespace ColorConversion
{
	internal class UIntTagValue : TiffTagValue
	{
		internal UIntTagValue(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long count, long valueOffset) : base(source, offset, count, valueOffset)
		{
			if (!this.fitsInline)
			{
				// Four bytes per item: a count of 6 gives 24.
				base.SetLength(this.dataCount << 2);
			}
		}

		internal UIntTagValue(uint[] values, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length)
		{
			this.values = values;
			if (values != null)
			{
				this.dataCount = values.Length;
				if (this.dataCount == 1L)
				{
					this.fitsInline = true;
					// The item is zero-extended through ulong, so 0xFFFFFFFF stays 4294967295
					// instead of becoming -1.
					this.dataOffset = (long)((ulong)values[0]);
				}
				else if (this.dataCount == 2L && this.offsetSize == 8)
				{
					// values[0] fills the low half and values[1] the high half: {1, 2} gives
					// 0x0000000200000001.
					this.fitsInline = true;
					// Two values are packed with each placed in its own half.
					this.dataOffset = (long)(((ulong)values[1] << 32) | values[0]);
				}
			}
			base.SetSource(source);
			base.SetOffset(offset);
			base.SetLength(length);
		}

		internal UIntTagValue(UIntTagValue other) : base(other)
		{
			// The check loads other's value through GetValue before other.values is copied into a
			// new array, so the two objects never share one.
			if (other.GetValue() != null)
			{
				this.values = new uint[other.values.Length];
				Array.Copy(other.values, 0, this.values, 0, this.values.Length);
			}
		}

		internal override Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType GetDataType()
		{
			return Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType.Long;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override object GetValue()
		{
			// A single item is returned as a boxed uint; otherwise the array or null comes back.
			uint[] array = base.LoadValue<uint[]>(ref this.values, true);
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
			return this.values.Length << 2;
		}

		internal override object GetStoredValue()
		{
			bool flag = false;
			object result;
			try
			{
				// The ref flag makes the finally block release the lock only if it was taken,
				// including on the early return below.
				Monitor.Enter(base.Source.Stream, ref flag);
				// An out-of-line count above (Length - dataOffset) / 4 whole items gives an empty
				// array: 30 bytes left allow 7 items.
				if (!this.fitsInline && this.dataCount > (base.Source.Length - this.dataOffset) / 4L)
				{
					return new uint[0];
				}
				base.Source.Position = base.Offset;
				// ReadUInt32Values reads the whole count in one call starting at Offset.
				result = base.Source.ReadUInt32Values((int)this.dataCount);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(base.Source.Stream);
				}
			}
			return result;
		}

		public override void Save(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
		{
			if (((TiffFileSource)source).GetFileVersion() == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion.StandardTIFF)
			{
				// One item in standard TIFF, or up to two in other versions, returns without
				// writing; these match the counts the array constructor packs.
				if (this.dataCount <= 1L)
				{
					return;
				}
			}
			else if (this.dataCount <= 2L)
			{
				return;
			}
			base.OnSaving(EventArgs.Empty);
			uint[] array = this.values;
			if (array == null)
			{
				array = base.LoadValue<uint[]>(ref this.values, false);
			}
			long num = base.AllocateDataOffset(source);
			source.Position = num;
			for (int i = 0; i < array.Length; i++)
			{
				source.WriteUInt32(array[i]);
			}
			// The offset and length change only after all items are written.
			this.dataOffset = num;
			base.SetLength(this.GetByteSize());
			base.OnSaved(new Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs(source, num));
		}

		private uint[] values;
	}
}
