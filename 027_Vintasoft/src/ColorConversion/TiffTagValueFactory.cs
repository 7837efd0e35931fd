/*
 * Builds TIFF tag value objects in two ways: CreateTagValue picks a concrete tag value class from
 * the exact runtime type of a CLR value, and CopyTagValue picks a copy constructor from the TIFF
 * data type that an existing tag value reports. Both methods test exact types or data types rather
 * than using polymorphism, so each newly supported type needs its own branch here. Input that
 * matches no branch ends in an ArgumentException, and a branch whose cast does not fit the
 * object's real class fails with InvalidCastException.
 */
using System;
using System.Text;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace ColorConversion
{
	/// <summary>
	/// Provides static methods for creation of tag values.
	/// </summary>
	internal class TiffTagValueFactory
	{
		#region Methods

		/// <summary>
		/// Requires a non-null value, because GetType is called on it before any check.
		/// </summary>
		internal static TiffTagValue CreateTagValue(object value, ImageFileSource source, long sourceOffset, long sourceLength)
		{
			// The comparisons below use exact type equality, so derived types and collections such
			// as List<byte> match no branch and reach the final throw.
			Type valueType = value.GetType();
			
			if (valueType == typeof(string))
				return new AsciiTagValue((string)value, source, sourceOffset, sourceLength);

			// A scalar is wrapped in a one-element array, so the stored count is 1; for example,
			// byte 7 becomes { 7 }, and TiffByteTagValue.GetValue later returns 7 as a single byte
			// again.
			if (valueType == typeof(byte))
				return new TiffByteTagValue(new byte[] { (byte)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(sbyte))
				return new SByteTagValue(new sbyte[] { (sbyte)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(ushort))
			    return new UShortTagValue(new ushort[] { (ushort)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(short))
				return new ShortTagValue(new short[] { (short)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(uint))
				return new UIntTagValue(new uint[] { (uint)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(int))
				return new IntTagValue(new int[] { (int)value }, source, sourceOffset, sourceLength);
			
			// An unsigned 64-bit value maps to Long8TagValue, and a signed one maps to
			// LongTagValue on the next check; CopyTagValue pairs Long8 and SLong8 with the same
			// classes.
			if (valueType == typeof(ulong))
				return new Long8TagValue(new ulong[] { (ulong)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(long))
				return new LongTagValue(new long[] { (long)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(TiffRational))
				return new RationalBlock(new TiffRational[] { (TiffRational)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(TiffSRational))
				return new SignedRationalBlock(new TiffSRational[] { (TiffSRational)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(float))
				return new FloatBlock(new float[] { (float)value }, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(double))
				return new DoubleBlock(new double[] { (double)value }, source, sourceOffset, sourceLength);
			
			// The array is stored by reference rather than copied, so later changes the caller
			// makes to it show up in the tag value.
			if (valueType == typeof(byte[]))
			    return new TiffByteTagValue((byte[])value, source, sourceOffset, sourceLength);

			if (valueType == typeof(sbyte[]))
				return new SByteTagValue((sbyte[])value, source, sourceOffset, sourceLength);
			    
			if (valueType == typeof(ushort[]))
			    return new UShortTagValue((ushort[])value, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(short[]))
				return new ShortTagValue((short[])value, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(uint[]))
				return new UIntTagValue((uint[])value, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(int[]))
				return new IntTagValue((int[])value, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(ulong[]))
				return new Long8TagValue((ulong[])value, source, sourceOffset, sourceLength);

			if (valueType == typeof(long[]))
				return new LongTagValue((long[])value, source, sourceOffset, sourceLength);

			if (valueType == typeof(TiffRational[]))
				return new RationalBlock((TiffRational[])value, source, sourceOffset, sourceLength);

			if (valueType == typeof(TiffSRational[]))
				return new SignedRationalBlock((TiffSRational[])value, source, sourceOffset, sourceLength);

			if (valueType == typeof(float[]))
				return new FloatBlock((float[])value, source, sourceOffset, sourceLength);

			if (valueType == typeof(double[]))
				return new DoubleBlock((double[])value, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(TiffImageFileDirectory))
				return new DirectoryBlock((TiffImageFileDirectory)value, source, sourceOffset, sourceLength);
			
			if (valueType == typeof(TiffImageFileDirectory[]))
				return new IfdArrayTagValue((TiffImageFileDirectory[])value, source, sourceOffset, sourceLength);

			throw new ArgumentException();
		}

		/// <summary>
		/// The tag number only matters for the Long data type, where it chooses between a
		/// directory, a directory array and plain unsigned integers.
		/// </summary>
		internal static TiffTagValue CopyTagValue(UInt16 tag, TiffTagValue originalTagData)
		{
			TiffTagValue tagData;

			switch (originalTagData.GetDataType())
			{
				case TiffTagDataType.Ascii:
					// Each cast assumes the object's class matches its reported data type; a
					// mismatch throws InvalidCastException instead of the ArgumentException below.
					tagData = new AsciiTagValue((AsciiTagValue)originalTagData);
					break;

				case TiffTagDataType.Byte:
				// Undefined data shares the byte class, whose copy constructor copies the byte
				// array when a value is present, so the copy does not share storage with the
				// original.
				case TiffTagDataType.Undefined:
					tagData = new TiffByteTagValue((TiffByteTagValue)originalTagData);
					break;

				case TiffTagDataType.SByte:
					tagData = new SByteTagValue((SByteTagValue)originalTagData);
					break;
				
				case TiffTagDataType.Short:
					tagData = new UShortTagValue((UShortTagValue)originalTagData);
					break;
				
				case TiffTagDataType.SShort:
					tagData = new ShortTagValue((ShortTagValue)originalTagData);
					break;
				
				case TiffTagDataType.Long:
					switch (tag)
					{
						case 34665: // Exif IFD
						case 34853: // GPS IFD
						case 40965: // Interoperability IFD
							tagData = new DirectoryBlock((DirectoryBlock)originalTagData);
							break;

						case 330: // SubIFDs
							tagData = new IfdArrayTagValue((IfdArrayTagValue)originalTagData);
							break;

						default:
							tagData = new UIntTagValue((UIntTagValue)originalTagData);
							break;
					}
					break;
				
				case TiffTagDataType.SLong:
					tagData = new IntTagValue((IntTagValue)originalTagData);
					break;
				
				case TiffTagDataType.Long8:
					tagData = new Long8TagValue((Long8TagValue)originalTagData);
					break;
				
				case TiffTagDataType.SLong8:
					tagData = new LongTagValue((LongTagValue)originalTagData);
					break;
				
				case TiffTagDataType.Rational:
					tagData = new RationalBlock((RationalBlock)originalTagData);
					break;
				
				case TiffTagDataType.SRational:
					tagData = new SignedRationalBlock((SignedRationalBlock)originalTagData);
					break;

				case TiffTagDataType.Float:
					tagData = new FloatBlock((FloatBlock)originalTagData);
					break;
				
				case TiffTagDataType.Double:
					tagData = new DoubleBlock((DoubleBlock)originalTagData);
					break;
				
				case TiffTagDataType.IFD:
					// An exact type test is used here, so any class other than IfdArrayTagValue is
					// treated as a single directory and must be castable to DirectoryBlock.
					if (originalTagData.GetType() == typeof(IfdArrayTagValue))
						tagData = new IfdArrayTagValue((IfdArrayTagValue)originalTagData);
					else
						tagData = new DirectoryBlock((DirectoryBlock)originalTagData);
					break;
			
				default:
					// Any data type without a case leaves tagData null, which is turned into an
					// ArgumentException below, so callers never receive null.
					tagData = null;
					break;
			}

			if (tagData == null)
				throw new ArgumentException();

			return tagData;
		}

		#endregion
	}
}
