/*
 * Turns the 0..100 progress of an inner operation into steps of a shared ProgressTracker.
 * NestedCommandTask runs a processing command in place on an image as a nested command.
 * TileRenderTask renders one tile range through the renderer, unless its rendering task is already
 * canceled. Both remember the last progress value seen, report one tracker step for each point
 * gained, and set Cancel on the inner event args once the tracker stops the operation.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageRendering;

namespace ColorConversion
{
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
				// The command's Progress event is subscribed only when a handler is given, so
				// without one no steps reach the tracker.
				this.command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(this.OnCommandProgress);
			}
		}

		internal override void Execute()
		{
			// The caller's IsNested value is saved and put back after the in-place run, so the
			// command keeps its own setting once this task is done.
			bool isNested = this.command.IsNested;
			this.command.IsNested = true;
			this.command.ExecuteInPlace(this.image);
			this.command.IsNested = isNested;
			if (this.command.IsProgressChangedHandled())
			{
				this.command.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(this.OnCommandProgress);
			}
		}

		private void OnCommandProgress(object sender, ImageProcessingProgressEventArgs e)
		{
			// Example: previousProgress 10 and e.Progress 13 give three tracker steps; a value
			// lower than before gives a negative count, so no step is reported, but the new value
			// is still stored.
			int num = e.Progress - this.previousProgress;
			for (int i = 0; i < num; i++)
			{
				if (!this.CallReportProgress(e.CanCancel))
				{
					e.Cancel = true;
					break;
				}
			}
			this.previousProgress = e.Progress;
		}
	}
}

namespace ColorConversion
{
	/// <summary>
	/// Renders one tile range of a rendering task onto the destination image, as one work item of
	/// the worker pool; the decoding progress of the tile (0..100) is counted as steps of the
	/// shared progress tracker.
	/// </summary>
	internal class TileRenderTask : ProgressiveTask
	{
		private ImageRenderer renderer;

		private ImageRenderingTask renderingTask;

		private VintasoftImage destImage;

		private Rectangle destRect;

		private TileRange tileRange;

		private int scale;

		private HuffmanClass mode;

		private bool hasProgressHandler;

		private int previousProgress;

		internal TileRenderTask(ImageRenderer renderer, ImageRenderingTask renderingTask, VintasoftImage destImage, Rectangle destRect, TileRange tileRange, int scale, HuffmanClass mode, EventHandler<ProgressEventArgs> progressHandler, ProgressTracker progressTracker)
			: base(renderingTask, progressHandler, progressTracker)
		{
			this.renderer = renderer;
			this.renderingTask = renderingTask;
			this.destImage = destImage;
			this.destRect = destRect;
			this.tileRange = tileRange;
			this.scale = scale;
			this.mode = mode;
			this.hasProgressHandler = progressHandler != null;
		}

		internal override void Execute()
		{
			// Once the shared rendering task is canceled, the remaining tiles return at once
			// without rendering.
			if (this.renderingTask.IsCanceled)
				return;
			EventHandler<ProgressEventArgs> handler = null;
			if (this.hasProgressHandler)
				handler = new EventHandler<ProgressEventArgs>(this.OnTileProgress);
			// The handler is null when no progress handler was given, so the renderer gets no
			// callback for this tile.
			this.renderer.RenderProgressiveTile(this.renderingTask, this.destImage, this.destRect, this.tileRange, this.scale, this.mode, handler, null);
		}

		private void OnTileProgress(object sender, ProgressEventArgs e)
		{
			// previousProgress starts at 0, so a first report of 25 counts as 25 steps.
			int steps = e.Progress - this.previousProgress;
			for (int i = 0; i < steps; i++)
			{
				if (!this.CallReportProgress(e.CanCancel))
				{
					e.Cancel = true;
					break;
				}
			}
			this.previousProgress = e.Progress;
		}
	}
}
