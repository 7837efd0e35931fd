using System;
using System.Runtime.CompilerServices;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
	/// <summary>
	/// Runs a processing command in place on one image as a unit of a progressive task, translating
	/// the command's 0–100 progress into individual progress steps.
	/// </summary>
	internal class NestedCommandTask : ProgressiveTask
	{
		private VintasoftImage image;

		private ProcessingCommandBase command;

		private int previousProgress;

		internal NestedCommandTask(object state, EventHandler<ProgressEventArgs> progressHandler, ProgressTracker progressTracker, VintasoftImage image, ProcessingCommandBase command) : base(state, progressHandler, progressTracker)
		{
			this.image = image;
			this.command = command;
			if (progressHandler != null)
			{
				this.command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(this.OnCommandProgress);
			}
		}

		internal override void Execute()
		{
			// IsNested is forced on for the run and restored afterwards; an exception from
			// ExecuteInPlace skips the restore and the unsubscribe.
			bool isNested = this.command.IsNested;
			this.command.IsNested = true;
			this.command.ExecuteInPlace(this.image);
			this.command.IsNested = isNested;
			if (this.command.IsProgressSupported)
			{
				this.command.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(this.OnCommandProgress);
			}
		}

		private void OnCommandProgress(object sender, ImageProcessingProgressEventArgs e)
		{
			// Each percent gained becomes one CallReportProgress call, e.g. progress going 10 to
			// 13 makes three calls; a decrease makes none.
			int num = e.Progress - this.previousProgress;
			for (int i = 0; i < num; i++)
			{
				if (!this.CallReportProgress(e.CanCancel))
				{
					e.Cancel = true;
					break;
				}
			}
			// Stored even after cancellation so later deltas start from the last seen value.
			this.previousProgress = e.Progress;
		}
	}
}
