/*
 * Holds the value of a TIFF tag of signed 64-bit integers, read from a file source or built from a
 * long array. Only a single item is packed into dataOffset. GetValue unwraps a single item to a
 * boxed long, and GetStoredValue reads items under a lock on the source stream. Save writes the
 * array to a newly allocated position unless the file is BigTIFF and the count is at most one.
 */
using System;
using System.IO;

namespace ColorConversion
{
	internal sealed class LongTagValue : TiffTagValue
	{
		internal LongTagValue(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long count, long valueOffset) : base(source, offset, count, valueOffset)
		{
			if (!this.fitsInline)
			{
				// Eight bytes per item: a count of 3 gives 24.
				base.SetLength(this.dataCount << 3);
			}
		}

		internal LongTagValue(long[] values, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length)
		{
			this.values = values;
			if (values != null)
			{
				this.dataCount = values.Length;
				if (this.dataCount == 1L)
				{
					// One item becomes dataOffset itself, whatever offsetSize is.
					this.fitsInline = true;
					this.dataOffset = values[0];
				}
			}
			base.SetSource(source);
			base.SetOffset(offset);
			base.SetLength(length);
		}

		internal LongTagValue(LongTagValue other) : base(other)
		{
			// The check loads other's value through GetValue before other.values is copied into a
			// new array.
			if (other.GetValue() != null)
			{
				this.values = new long[other.values.Length];
				Array.Copy(other.values, 0, this.values, 0, this.values.Length);
			}
		}

		internal override Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType GetDataType()
		{
			return Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType.SLong8;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override object GetValue()
		{
			// A single item is returned as a boxed long; otherwise the array or null comes back.
			long[] array = base.LoadValue<long[]>(ref this.values, true);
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
			return this.values.Length << 3;
		}

		internal override object GetStoredValue()
		{
			object result;
			lock (base.Source.Stream)
			{
				// A count above (Length - dataOffset) / 8 whole items gives an empty array instead
				// of reading past the end: 50 bytes left allow 6 items.
				if (!this.fitsInline && this.dataCount > (base.Source.Length - this.dataOffset) / 8L)
				{
					return new long[0];
				}
				base.Source.Position = base.Offset;
				long[] array = new long[this.dataCount];
				for (int i = 0; i < (int)this.dataCount; i++)
				{
					array[i] = base.Source.ReadInt64();
				}
				result = array;
			}
			return result;
		}

		public override void Save(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
		{
			// Only BigTIFF with zero or one item skips writing. In standard TIFF even one
			// eight-byte item is written, since it cannot fit a 4-byte offset field.
			if (((TiffFileSource)source).GetFileVersion() == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion.BigTIFF && this.dataCount <= 1L)
			{
				return;
			}
			base.OnSaving(EventArgs.Empty);
			long[] array = this.values;
			if (array == null)
			{
				array = base.LoadValue<long[]>(ref this.values, false);
			}
			long num = base.AllocateDataOffset(source);
			source.Position = num;
			for (int i = 0; i < array.Length; i++)
			{
				source.WriteInt64(array[i]);
			}
			// The offset and length are updated only after all items are written.
			this.dataOffset = num;
			base.SetLength(this.GetByteSize());
			base.OnSaved(new Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs(source, num));
		}

		private long[] values;
	}
}
