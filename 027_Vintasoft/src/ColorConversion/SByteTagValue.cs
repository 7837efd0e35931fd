/*
 * Holds the value of a TIFF tag of signed bytes, read from a file source or built from an sbyte
 * array. The array constructor marks the value inline when the count is no larger than offsetSize,
 * but it does not pack the bytes into dataOffset. GetStoredValue reads inline bytes from the
 * entry's Offset and other bytes from dataOffset. Save writes arrays longer than four bytes in
 * standard TIFF, or eight in other versions, to a newly allocated position.
 */
using System;
using System.IO;

namespace ColorConversion
{
	internal sealed class SByteTagValue : TiffTagValue
	{
		internal SByteTagValue(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long count, long valueOffset) : base(source, offset, count, valueOffset)
		{
			if (!this.fitsInline)
			{
				// One byte per item, so the length equals the count.
				base.SetLength(this.dataCount);
			}
		}

		internal SByteTagValue(sbyte[] values, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length)
		{
			this.values = values;
			if (values != null)
			{
				this.dataCount = (long)((ulong)((uint)values.Length));
				// With offsetSize 4, three bytes are inline and five are not; with 8, up to eight
				// bytes are inline.
				if (this.dataCount <= this.offsetSize)
				{
					this.fitsInline = true;
				}
			}
			base.SetSource(source);
			base.SetOffset(offset);
			base.SetLength(length);
		}

		internal SByteTagValue(SByteTagValue other) : base(other)
		{
			if (other.GetValue() != null)
			{
				this.values = new sbyte[other.values.Length];
				Array.Copy(other.values, 0, this.values, 0, this.values.Length);
			}
		}

		internal override Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType GetDataType()
		{
			return Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType.SByte;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override object GetValue()
		{
			// A single item comes back as a boxed sbyte rather than a one-item array.
			sbyte[] array = base.LoadValue<sbyte[]>(ref this.values, true);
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
			return this.values.Length;
		}

		internal override object GetStoredValue()
		{
			object result;
			lock (base.Source.Stream)
			{
				// A count larger than the bytes from dataOffset to the end gives an empty array:
				// 10 bytes left cannot satisfy a count of 12.
				if (!this.fitsInline && this.dataCount > base.Source.Length - this.dataOffset)
				{
					return new sbyte[0];
				}
				if (this.fitsInline)
				{
					base.Source.Position = base.Offset;
				}
				else
				{
					base.Source.Position = this.dataOffset;
				}
				// All items are read in one ReadSBytes call from the chosen position.
				result = base.Source.ReadSBytes((int)this.dataCount);
			}
			return result;
		}

		public override void Save(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
		{
			if (((TiffFileSource)source).GetFileVersion() == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion.StandardTIFF)
			{
				// Counts up to the 4-byte field in standard TIFF, or the 8-byte field otherwise,
				// return without writing.
				if (this.dataCount <= 4L)
				{
					return;
				}
			}
			else if (this.dataCount <= 8L)
			{
				return;
			}
			base.OnSaving(EventArgs.Empty);
			sbyte[] array = this.values;
			if (array == null)
			{
				array = base.LoadValue<sbyte[]>(ref this.values, false);
			}
			long num = base.AllocateDataOffset(source);
			source.Position = num;
			for (int i = 0; i < array.Length; i++)
			{
				// Each sbyte is cast to byte so its bit pattern is written unchanged: -1 is
				// written as 0xFF.
				source.WriteByte((byte)array[i]);
			}
			this.dataOffset = num;
			base.SetLength(this.GetByteSize());
			base.OnSaved(new Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs(source, num));
		}

		private sbyte[] values;
	}
}
