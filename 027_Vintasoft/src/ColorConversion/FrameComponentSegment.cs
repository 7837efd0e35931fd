/*
 * Parses a DAC marker segment into a list of two-byte conditioning entries and checks their
 * ranges. The list exists only after ReadHeader, so GetLength and IsValid depend on it having run.
 */
namespace ColorConversion
{
	using System.Collections.Generic;
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

	internal partial class FrameComponentSegment : JpegSegment
	{
		#region Fields

		List<ConditioningTableSpec> components;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="FrameComponentSegment"/> class.
		/// </summary>
		internal FrameComponentSegment(ImageFileSource source)
		  : base(source, JpegMarker.DAC)
		{
		}

		#region Properties

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetLength()
		{
			return 2 + 2 * components.Count;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads this segment from stream.
		/// </summary>
		internal override void ReadHeader()
		{
			base.ReadHeader();

			// Each entry takes two bytes after the length field, so length 6 yields two entries;
			// an odd leftover byte is dropped by the integer division.
			int count = (length - 2) / 2;
			components = new List<ConditioningTableSpec>(count);
			for (int i = 0; i < count; i++)
			{
				ConditioningTableSpec component = new ConditioningTableSpec();
				components.Add(component);

				byte value = source.ReadByte();
				// The high nibble of the first byte is the table class and the low nibble the
				// table id; the second byte is stored whole as the index.
				component.TableClass = (ConditioningTableSpec.TableClass2)(byte)(value >> 4);
				component.TableId = (byte)(value & 0x0F);
				component.TableIndex = source.ReadByte();
			}
		}

		internal override bool IsValid()
		{
			if (length != GetLength())
				return false;

			foreach (ConditioningTableSpec component in components)
			{
				if (((byte)(component.TableClass)) > 1 || component.TableId > 3)
					return false;
			}

			return true;
		}

		#endregion

	}
}
