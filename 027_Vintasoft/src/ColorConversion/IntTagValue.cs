/*
 * Holds the value of a TIFF tag of signed 32-bit integers. The value is either read later from a
 * file source or built in memory from an int array. The file constructor sets the out-of-line
 * length to four bytes per item. The array constructor packs one item, or two when offsetSize is
 * 8, into dataOffset and marks the value inline. GetValue unwraps a single item, GetStoredValue
 * reads items under a lock on the source stream, and Save writes longer arrays to a newly
 * allocated position.
 */
using System;
using System.IO;
using System.Threading;

namespace ColorConversion
{
	internal sealed class IntTagValue : TiffTagValue
	{
		internal IntTagValue(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long count, long valueOffset) : base(source, offset, count, valueOffset)
		{
			if (!this.fitsInline)
			{
				// Four bytes per SLong item: a count of 5 gives a length of 20.
				base.SetLength(this.dataCount << 2);
			}
		}

		internal IntTagValue(int[] values, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length)
		{
			this.values = values;
			if (values != null)
			{
				this.dataCount = values.Length;
				// One item fits the offset field of either size, so the item itself becomes
				// dataOffset.
				if (this.dataCount == 1L)
				{
					this.fitsInline = true;
					this.dataOffset = values[0];
				}
				else if (this.dataCount == 2L && this.offsetSize == 8)
				{
					this.fitsInline = true;
					// The first item is cast through uint so a negative value adds no sign bits,
					// and it fills the low 32 bits; the second fills the high 32 bits. For
					// example, {1, 2} gives 0x0000000200000001.
					this.dataOffset = (uint)values[0] | ((long)values[1] << 32);
				}
			}
			base.SetSource(source);
			base.SetOffset(offset);
			base.SetLength(length);
		}

		internal IntTagValue(IntTagValue other) : base(other)
		{
			// The test goes through GetValue, which passes other's values field to LoadValue by
			// reference, before other.values is read. The copy is a new array, so later edits to
			// either object stay separate.
			if (other.GetValue() != null)
			{
				this.values = new int[other.values.Length];
				Array.Copy(other.values, 0, this.values, 0, this.values.Length);
			}
		}

		internal override Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType GetDataType()
		{
			return Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType.SLong;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override object GetValue()
		{
			// A single item comes back as a boxed int rather than a one-item array, so callers
			// must handle both shapes.
			int[] array = base.LoadValue<int[]>(ref this.values, true);
			if (array != null && array.Length == 1)
			{
				return array[0];
			}
			return array;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetByteSize()
		{
			// Only values held in memory are counted; a value not loaded reports 0.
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
				// The ref flag makes the finally block exit the monitor only if it was entered.
				// That keeps the seek and the reads together against other code locking the same
				// stream.
				Monitor.Enter(base.Source.Stream, ref flag);
				// An out-of-line count larger than the whole items between dataOffset and the end
				// gives an empty array: a 100-byte source with dataOffset 90 allows (100 - 90) / 4
				// = 2 items.
				if (!this.fitsInline && this.dataCount > (base.Source.Length - this.dataOffset) / 4L)
				{
					return new int[0];
				}
				base.Source.Position = base.Offset;
				int[] array = new int[this.dataCount];
				for (int i = 0; i < (int)this.dataCount; i++)
				{
					array[i] = base.Source.ReadInt32();
				}
				result = array;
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
			// One item in standard TIFF, or up to two in any other version, returns without
			// writing; these are the counts the array constructor packs into dataOffset.
			if (((TiffFileSource)source).GetFileVersion() == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion.StandardTIFF)
			{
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
			int[] array = this.values;
			if (array == null)
			{
				array = base.LoadValue<int[]>(ref this.values, false);
			}
			// dataOffset and the length change only after every item is written at the allocated
			// position, and OnSaved then reports that position.
			long num = base.AllocateDataOffset(source);
			source.Position = num;
			for (int i = 0; i < array.Length; i++)
			{
				source.WriteInt32(array[i]);
			}
			this.dataOffset = num;
			base.SetLength(this.GetByteSize());
			base.OnSaved(new Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs(source, num));
		}

		private int[] values;
	}
}
