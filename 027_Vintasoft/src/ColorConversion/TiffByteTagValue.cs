using System;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	/// <summary>
	/// Represents the value of TIFF tag, which contains bytes.
	/// </summary>
	internal class TiffByteTagValue : TiffTagValue
	{
		#region Fields

		/// <summary>
		/// The byte values.
		/// </summary>
		private byte[] _values;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TiffByteTagValue"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="sourceOffset">The offset in source.</param>
		/// <param name="sourceLength">The length in source.</param>
		/// <param name="valueOffset">The value offset.</param>
		internal TiffByteTagValue(ImageFileSource source, long sourceOffset, long sourceLength, long valueOffset)
			: base(source, sourceOffset, sourceLength, valueOffset)
		{
			// Values that fit inline need no separate data length.
			if (!fitsInline)
				SetLength(dataCount);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TiffByteTagValue"/> class.
		/// </summary>
		/// <param name="values">The byte values.</param>
		/// <param name="source">The source.</param>
		/// <param name="sourceOffset">The offset in source.</param>
		/// <param name="sourceLength">The length in source.</param>
		internal TiffByteTagValue(byte[] values, ImageFileSource source, long sourceOffset, long sourceLength)
		{
			_values = values;
			if (values != null)
			{
				dataCount = values.Length;
				// A value fits inline when its byte count is no more than the offset field size.
				if (dataCount <= offsetSize)
					fitsInline = true;
			}
			SetSource(source);
			SetOffset(sourceOffset);
			SetLength(sourceLength);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TiffByteTagValue"/> class as a copy of other value.
		/// </summary>
		/// <param name="other">The value to copy.</param>
		internal TiffByteTagValue(TiffByteTagValue other)
			: base(other)
		{
			if (other.GetValue() != null)
			{
				// GetValue is called first so lazily stored data is loaded before the array is
				// copied.
				_values = new byte[other._values.Length];
				Array.Copy(other._values, 0, _values, 0, _values.Length);
			}
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets the data type of the value.
		/// </summary>
		internal override TiffTagDataType GetDataType()
		{
				return TiffTagDataType.Byte;
		}

		/// <summary>
		/// Gets the size of one element in bytes.
		/// </summary>
		internal override int GetValueSize()
		{
				return 1;
		}

		/// <summary>
		/// Gets the number of values.
		/// </summary>
		internal override int GetByteSize()
		{
				if (_values != null)
					return _values.Length;
				return 0;
		}

		#endregion



		#region Methods

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <returns>A byte if the value contains one byte, otherwise an array of bytes.</returns>
		internal override object GetValue()
		{
			byte[] values = LoadValue<byte[]>(ref _values, true);
			// A single byte is returned as a byte, not as a one-element array.
			if (values != null && values.Length == 1)
				return values[0];
			return values;
		}

		/// <summary>
		/// Reads the value from the source.
		/// </summary>
		/// <returns>An array of bytes.</returns>
		internal override object GetStoredValue()
		{
			object result;
			// The shared stream is locked because Position and the read have to stay together.
			lock (Source.Stream)
			{
				if (fitsInline)
					Source.Position = Offset;
				else
					Source.Position = dataOffset;
				result = Source.ReadBytes((int)dataCount);
			}
			return result;
		}

		/// <summary>
		/// Gets the 32-bit offset or inline value.
		/// </summary>
		/// <param name="isBigEndian">Indicates whether the byte order is big-endian.</param>
		internal override uint GetOffset32(bool isBigEndian)
		{
			if (dataCount == 0)
				return 0;
			// More than 4 bytes do not fit the 32-bit field, so the data offset is written
			// instead.
			if (dataCount > 4)
				return (uint)dataOffset;

			uint result = 0;
			byte[] values = _values;
			if (values == null)
				values = LoadValue<byte[]>(ref _values, false);
			if (values != null)
			{
				if (isBigEndian)
				{
					for (int i = 0; i < values.Length; i++)
						result |= (uint)values[i] << (3 - i) * 8;
				}
				else
				{
					for (int i = 0; i < values.Length; i++)
						result |= (uint)values[i] << i * 8;
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the 64-bit offset or inline value.
		/// </summary>
		/// <param name="isBigEndian">Indicates whether the byte order is big-endian.</param>
		internal override long GetOffset64(bool isBigEndian)
		{
			if (dataCount == 0)
				return 0;
			// More than 8 bytes do not fit the 64-bit field, so the data offset is written
			// instead.
			if (dataCount > 8)
				return dataOffset;

			long result = 0;
			byte[] values = _values;
			if (values != null)
			{
				if (isBigEndian)
				{
					for (int i = 0; i < values.Length; i++)
						result |= (long)values[i] << (7 - i) * 8;
				}
				else
				{
					for (int i = 0; i < values.Length; i++)
						result |= (long)values[i] << i * 8;
				}
			}
			return result;
		}

		/// <summary>
		/// Saves the value to the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="progressController">The progress controller.</param>
		public override void Save(ImageFileSource source, IProgressController progressController)
		{
			TiffFileVersion fileVersion = ((TiffFileSource)source).GetFileVersion();
			// Values that fit inline (4 bytes in basic TIFF, 8 bytes otherwise) are written in the
			// entry and not saved here.
			if (fileVersion == TiffFileVersion.StandardTIFF)
			{
				if (dataCount <= 4)
					return;
			}
			else if (dataCount <= 8)
			{
				return;
			}

			OnSaving(EventArgs.Empty);

			byte[] values = _values;
			if (values == null)
				values = LoadValue<byte[]>(ref _values, false);

			long position = AllocateDataOffset(source);
			source.Position = position;
			source.WriteBytes(values, 0, values.Length);
			// The offset is recorded only after the write, so GetOffset reports the new position.
			dataOffset = position;
			SetLength(GetByteSize());

			OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, position));
		}

		#endregion
	}
}
