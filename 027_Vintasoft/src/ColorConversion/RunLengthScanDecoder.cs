/*
 * Decodes a JPEG-LS scan row by row, treating each row as width × componentCount samples and
 * keeping only the current and previous rows in a padded two-line buffer. Each sample uses its
 * left, above, above-left and above-right neighbours. Context zero switches to run mode: the run
 * repeats the left sample, and a sample that interrupts the run is decoded with one of two run
 * models. Other contexts use prediction plus DecodeSample. Initialize must run first to build the
 * base state and both run models.
 */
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
			int lineLength = width * componentCount;
			ushort[] array = new ushort[height * lineLength];
			int outputOffset = 0;
			ushort ra = 0;
			ushort rc = 0;
			ushort rb = 0;
			ushort rd = 0;
			ushort sample = 0;
			int contextIndex = 0;
			// Four spare slots per line, with data starting at offset 1, leave room for the left
			// and right border samples.
			int lineStride = lineLength + 4;
			ushort[] lineBuffer = new ushort[lineStride * 2];
			int currentLine = 1 + lineStride;
			int previousLine = 1;
			int runIndex = 0;
			byte b = this.NearLossless();
			if (progressController != null)
			{
				progressController.StartSteps(height);
			}
			for (int i = 0; i < height; i++)
			{
				// The previous line's right pad repeats its last sample, so rd is defined at the
				// last column. The current line's left pad takes the sample above, so ra is
				// defined at column 0. For the first row, the previous line is all zeros.
				lineBuffer[previousLine + lineLength] = lineBuffer[previousLine + lineLength - 1];
				lineBuffer[currentLine - 1] = lineBuffer[previousLine];
				// Seeds the sliding window so the shift below yields rc as above-left, rb as above
				// and rd as above-right.
				rb = lineBuffer[previousLine - 1];
				rd = lineBuffer[previousLine];
				for (int j = 0; j < lineLength; j++)
				{
					ra = lineBuffer[currentLine + j - 1];
					rc = rb;
					rb = rd;
					rd = lineBuffer[previousLine + j + 1];
					contextIndex = this.ComputeContext(ra, rb, rc, rd);
					if (contextIndex == 0)
					{
						int runLength = this.DecodeRunLength(j, lineLength, ref runIndex);
						int runEnd = Math.Min(lineLength, j + runLength);
						while (j < runEnd)
						{
							lineBuffer[currentLine + j] = ra;
							j++;
						}
						if (runEnd != lineLength)
						{
							rb = lineBuffer[previousLine + j];
							int errorValue = 0;
							// The value from NearLossless() chooses the model: when ra and rb are
							// close, the sample is predicted from ra; otherwise it is predicted
							// from rb, with the error negated when rb is less than ra.
							if (Math.Abs(ra - rb) <= b)
							{
								errorValue = this.DecodeRunInterruption(this.runInterruptionModel, runIndex);
								sample = (ushort)this.ReconstructSample(ra, errorValue);
							}
							else
							{
								errorValue = this.DecodeRunInterruption(this.runEndModel, runIndex);
								if (rb - ra < 0)
								{
									errorValue *= -1;
								}
								sample = (ushort)this.ReconstructSample(rb, errorValue);
							}
							if (runIndex > 0)
							{
								runIndex--;
							}
						}
						// Reloads the above neighbours at the position after the run, so the next
						// iteration's shift stays aligned.
						rb = lineBuffer[previousLine + j];
						rd = lineBuffer[previousLine + j + 1];
					}
					else
					{
						int prediction = this.PredictSample(ra, rb, rc);
						sample = this.DecodeSample(contextIndex, prediction);
					}
					// If the run reached the line end, j equals lineLength here and this write
					// lands in the padding slot, which the next row's border setup overwrites.
					lineBuffer[currentLine + j] = sample;
				}
				Array.Copy(lineBuffer, currentLine, array, outputOffset, lineLength);
				outputOffset += lineLength;
				// Swaps the roles of the two lines without copying any data.
				if (previousLine == 1)
				{
					currentLine = 1;
					previousLine = 1 + lineStride;
				}
				else
				{
					currentLine = 1 + lineStride;
					previousLine = 1;
				}
				// A false result from NextStep cancels decoding and returns null.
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
