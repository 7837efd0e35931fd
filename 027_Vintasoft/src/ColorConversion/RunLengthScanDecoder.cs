using System;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	internal class RunLengthScanDecoder : JpegLsScanDecoder
	{
		private ContextModel runInterruptionModel;

		private ContextModel runEndModel;

		internal override ushort[] DecodeRows(int width, int height, int componentCount, IProgressController progressController, object progressState)
		{
			int num = width * componentCount;
			ushort[] array = new ushort[height * num];
			int num2 = 0;
			ushort num3 = 0;
			ushort num4 = 0;
			ushort num5 = 0;
			ushort num6 = 0;
			ushort num7 = 0;
			int num8 = 0;
			int num9 = num + 4;
			ushort[] array2 = new ushort[num9 * 2];
			int num10 = 1 + num9;
			int num11 = 1;
			int num12 = 0;
			byte b = this.NearLossless();
			if (progressController != null)
			{
				progressController.StartSteps(height);
			}
			for (int i = 0; i < height; i++)
			{
				array2[num11 + num] = array2[num11 + num - 1];
				array2[num10 - 1] = array2[num11];
				num5 = array2[num11 - 1];
				num6 = array2[num11];
				for (int j = 0; j < num; j++)
				{
					num3 = array2[num10 + j - 1];
					num4 = num5;
					num5 = num6;
					num6 = array2[num11 + j + 1];
					num8 = this.ComputeContext(num3, num5, num4, num6);
					if (num8 == 0)
					{
						int num13 = this.DecodeRunLength(j, num, ref num12);
						int num14 = Math.Min(num, j + num13);
						while (j < num14)
						{
							array2[num10 + j] = num3;
							j++;
						}
						if (num14 != num)
						{
							num5 = array2[num11 + j];
							int num15 = 0;
							if (Math.Abs(num3 - num5) <= b)
							{
								num15 = this.DecodeRunInterruption(this.runInterruptionModel, num12);
								num7 = (ushort)this.ReconstructSample(num3, num15);
							}
							else
							{
								num15 = this.DecodeRunInterruption(this.runEndModel, num12);
								if (num5 - num3 < 0)
								{
									num15 *= -1;
								}
								num7 = (ushort)this.ReconstructSample(num5, num15);
							}
							if (num12 > 0)
							{
								num12--;
							}
						}
						num5 = array2[num11 + j];
						num6 = array2[num11 + j + 1];
					}
					else
					{
						int num16 = this.PredictSample(num3, num5, num4);
						num7 = this.DecodeSample(num8, num16);
					}
					array2[num10 + j] = num7;
				}
				Array.Copy(array2, num10, array, num2, num);
				num2 += num;
				if (num11 == 1)
				{
					num10 = 1;
					num11 = 1 + num9;
				}
				else
				{
					num10 = 1 + num9;
					num11 = 1;
				}
				if (progressController != null && !progressController.NextStep(progressState, true))
				{
					return null;
				}
			}
			if (progressController != null)
			{
				progressController.FinishSteps(progressState);
			}
			return array;
		}

		internal override void Initialize()
		{
			base.Initialize();
			this.runInterruptionModel = new ContextModel(this.Limit(), 1, this.ScanHeader().PresetParameters().ResetValue());
			this.runEndModel = new ContextModel(this.Limit(), 0, this.ScanHeader().PresetParameters().ResetValue());
		}

		internal RunLengthScanDecoder(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, int width, int height, JpegLsScanHeader scanHeader) : base(source, width, height, scanHeader)
		{
		}
	}
}
