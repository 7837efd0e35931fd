/*
 * Holds JPEG-LS preset parameters: the maximum sample value, three gradient thresholds and a
 * context reset value. One constructor reads them from a stream block; the other computes them
 * from a maximum value and a near setting.
 */
using System;

using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.JpegLs;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	internal partial class PresetParametersBlock : ImageFileBlock
	{
		private const int DefaultThreshold1 = 3;

		private const int DefaultThreshold2 = 7;

		private const int DefaultThreshold3 = 21;

		private const int DefaultResetValue = 64;

		private ushort maximumValue;

		private ushort threshold1;

		private ushort threshold2;

		private ushort threshold3;

		private ushort resetValue;

		protected override void Parse()
		{
			base.Source.Position = base.Offset;
			// The first byte selects the block type, and only type 1 is parsed, as five big-endian
			// 16-bit values.
			byte b = base.Source.ReadByte();
			if (b == 1)
			{
				this.maximumValue = this.ReadUInt16();
				this.threshold1 = this.ReadUInt16();
				this.threshold2 = this.ReadUInt16();
				this.threshold3 = this.ReadUInt16();
				this.resetValue = this.ReadUInt16();
				return;
			}
			// Types 2, 3 and 4 raise NotSupportedException; any other type is reported as invalid
			// preset parameters.
			if (b == 2 || b == 3)
			{
				throw new NotSupportedException();
			}
			if (b == 4)
			{
				throw new NotSupportedException();
			}
			throw new JpegLsFileException(SingleValue.InvalidPresetParameters);
		}

		internal ushort Threshold3()
		{
			return this.threshold3;
		}

		internal ushort ResetValue()
		{
			return this.resetValue;
		}

		private ushort ReadUInt16()
		{
			return (ushort)(base.Source.ReadByte() << 8 | base.Source.ReadByte());
		}

		internal PresetParametersBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length) : base(source, offset)
		{
			base.SetLength(length);
			this.Parse();
		}

		internal PresetParametersBlock(int maximumValue, byte near) : base(null, 0L)
		{
			// With maximumValue 255 and near 0, num is (255+128)/256 = 1, so the thresholds before
			// ClampThreshold are 3, 7 and 21, matching the defaults. maximumValue is capped at
			// 4095 for this step only.
			int num = (Math.Min(maximumValue, 4095) + 128) / 256;
			this.maximumValue = (ushort)maximumValue;
			this.threshold1 = ClampThreshold(num + 2 + 3 * near, near + 1, maximumValue);
			this.threshold2 = ClampThreshold(num * 4 + 3 + 5 * near, threshold1, maximumValue);
			this.threshold3 = ClampThreshold(num * 17 + 4 + 7 * near, threshold2, maximumValue);
			// The reset value is always the default 64 here, whatever the inputs.
			this.resetValue = 64;
		}
	}
}
