/*
 * Runs arrays of work items in parallel and counts their progress. Run builds one WorkBatch, gives
 * one WorkerTask to each thread, starts all threads but one in the background and runs the first
 * task on the calling thread. Each task claims item indices with an atomic increment of the shared
 * nextIndex until they run out. The caller then joins the threads and rethrows a stored item
 * error. ProgressiveTask items send their steps to one ProgressTracker, which maps step counts
 * into its range and stops on cancel. PixelOperations holds two row-blending routines over
 * unmanaged memory that report percent progress themselves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Vintasoft.Imaging;

namespace ColorConversion
{
	internal static partial class WorkerThreadPool
	{
		/// <summary>
		/// State shared by every WorkerTask of one Run call; nextIndex starts at -1, so the first
		/// atomic increment yields index 0.
		/// </summary>
		private class WorkBatch
		{
			internal WorkItem[] workItems;

			internal int nextIndex;

			internal bool isRunning;

			internal ThreadPriority priority;

			public WorkBatch()
			{
			}
		}

		/// <summary>
		/// Used as the whole name of every thread this pool starts.
		/// </summary>
		internal static readonly string ThreadNamePrefix;

		/// <summary>
		/// Counts threads that are inside RunWorker, including the calling thread while it works on
		/// a batch.
		/// </summary>
		private static int activeWorkerCount;

		private static int maxWorkers;

		static WorkerThreadPool()
		{
			WorkerThreadPool.ThreadNamePrefix = StringTable.WorkerThreadNamePrefix();
			WorkerThreadPool.activeWorkerCount = 0;
			// By default one worker per logical processor is allowed.
			WorkerThreadPool.SetMaxWorkers(Environment.ProcessorCount);
		}

		private static void RunWorker(object state)
		{
			// The counter is decremented in finally, so it is restored even if the task throws.
			Interlocked.Increment(ref WorkerThreadPool.activeWorkerCount);
			try
			{
				((WorkerTask)state).Run();
			}
			finally
			{
				Interlocked.Decrement(ref WorkerThreadPool.activeWorkerCount);
			}
		}

		[SpecialName]
		internal static int MaxWorkers()
		{
			return WorkerThreadPool.maxWorkers;
		}
	}
}

namespace ColorConversion
{
	internal abstract class WorkItem
	{
		internal abstract void Execute();

		protected WorkItem()
		{
		}
	}
}

namespace ColorConversion
{
	internal class ProgressTracker
	{
		private int currentProgress;

		private int minProgress;

		private int maxProgress;

		private int progressResolution;

		/// <summary>
		/// Number of ReportStep calls since the last Reset; progressResolution is the count that
		/// maps to maxProgress.
		/// </summary>
		private int stepCount;

		/// <summary>
		/// Set only by a cancel from the handler; Reset does not clear it, so a canceled tracker
		/// stays done.
		/// </summary>
		private bool isDone;

		internal ProgressTracker(int progressResolution) : this(0, 100, progressResolution)
		{
		}

		internal ProgressTracker(int minProgress, int progressResolution) : this(minProgress, 100, progressResolution)
		{
		}

		internal ProgressTracker(int minProgress, int maxProgress, int progressResolution)
		{
			this.minProgress = minProgress;
			this.maxProgress = maxProgress;
			this.progressResolution = progressResolution;
			this.Reset();
		}

		internal void Reset()
		{
			// Starting one below minProgress makes the first step always report, even when it maps
			// to minProgress itself.
			this.currentProgress = this.minProgress - 1;
			this.stepCount = 0;
		}

		[SpecialName]
		internal bool IsDone()
		{
			return this.isDone;
		}

		/// <summary>
		/// Counts one step of progressResolution and reports the progress (minProgress..maxProgress)
		/// when it changes; a cancel from the handler marks the tracker done. Returns false when done.
		/// </summary>
		internal bool ReportStep(object sender, EventHandler<ProgressEventArgs> progressHandler, bool canCancel)
		{
			// Steps from all worker threads are serialized here, and the handler runs inside the
			// lock, so reports arrive one at a time and in order.
			lock (this)
			{
				if (this.isDone)
					return false;
				this.stepCount++;
				// Example: range 0..100 with resolution 400 gives 0 for steps 1 to 3 and 1 at step
				// 4; steps past the resolution stay at maxProgress. The long product avoids int
				// overflow, and with resolution 0 every step maps to minProgress.
				int progress = this.minProgress + (int)((long)(this.maxProgress - this.minProgress) * Math.Min(this.stepCount, this.progressResolution) / Math.Max(1, this.progressResolution));
				// Without a handler nothing is reported and currentProgress is not updated, so the
				// call just returns true.
				if (progress != this.currentProgress && progressHandler != null)
				{
					this.currentProgress = progress;
					ProgressEventArgs e = new ProgressEventArgs(progress, canCancel);
					progressHandler(sender, e);
					// A cancel from the handler counts only when the caller allows canceling.
					if (canCancel && e.Cancel)
						this.isDone = true;
				}
				return !this.isDone;
			}
		}
	}
}

namespace ColorConversion
{
	internal partial class PixelOperations
	{
		private const int MaxByteValue = 255;

		private const double MaxByteValueDouble = 255.0;

		private const int MaxUInt16Value = 65535;

		private const double MaxUInt16ValueDouble = 65535.0;

		/// <summary>
		/// Copies rows of 3-byte pixels from source to destination memory, except that source
		/// pixels equal to the transparent color are replaced by the destination pixel. It returns
		/// false when the progress handler cancels.
		/// </summary>
		private static bool BlendRows(byte[] sourceRow, int rowCount, int rowLength, long sourceAddress, long destAddress, int sourceStride, int destStride, int transparentColor, EventHandler<ProgressEventArgs> progressHandler, float progress, float lastReportedProgress, float progressStep)
		{
			// Example: transparentColor 0x00FF8040 gives blue 0x40, green 0x80 and red 0xFF,
			// matched against bytes 0, 1 and 2 of each pixel.
			byte blue = (byte)(transparentColor & 255);
			byte green = (byte)(transparentColor >> 8 & 255);
			byte red = (byte)(transparentColor >> 16 & 255);
			byte[] destRow = new byte[rowLength];
			for (int i = 0; i < rowCount; i++)
			{
				Marshal.Copy(new IntPtr(sourceAddress), sourceRow, 0, rowLength);
				Marshal.Copy(new IntPtr(destAddress), destRow, 0, rowLength);
				for (int j = 0; j < rowLength; j += 3)
				{
					if (sourceRow[j] == blue && sourceRow[j + 1] == green && sourceRow[j + 2] == red)
					{
						sourceRow[j] = destRow[j];
						sourceRow[j + 1] = destRow[j + 1];
						sourceRow[j + 2] = destRow[j + 2];
					}
				}
				Marshal.Copy(sourceRow, 0, new IntPtr(destAddress), rowLength);
				sourceAddress += sourceStride;
				destAddress += destStride;
				progress += progressStep;
				// Progress grows by progressStep per row and is reported only when it exceeds the
				// last report by more than 1. Example: step 0.5 from 0 reports at row 3 with 1.5,
				// which rounds to 2.
				if (progressHandler != null && progress - lastReportedProgress > 1f)
				{
					lastReportedProgress = progress;
					ProgressEventArgs progressEventArgs = new ProgressEventArgs((int)Math.Round((double)progress), true);
					progressHandler(null, progressEventArgs);
					if (progressEventArgs.CanCancel && progressEventArgs.Cancel)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Composites rows of 4-byte pixels with alpha in byte 3 over the destination rows and
		/// writes the result to the destination. Opaque source pixels stay as they are; fully
		/// transparent ones take the destination pixel, alpha included.
		/// </summary>
		private static bool BlendRows(byte[] sourceRow, int rowCount, int rowLength, long sourceAddress, long destAddress, int sourceStride, int destStride, EventHandler<ProgressEventArgs> progressHandler, float progress, float lastReportedProgress, float progressStep)
		{
			byte[] destRow = new byte[rowLength];
			for (int i = 0; i < rowCount; i++)
			{
				Marshal.Copy(new IntPtr(sourceAddress), sourceRow, 0, rowLength);
				Marshal.Copy(new IntPtr(destAddress), destRow, 0, rowLength);
				// j indexes the alpha byte of each pixel, and the three color bytes sit at j-3 to
				// j-1.
				for (int j = 3; j < rowLength; j += 4)
				{
					if (sourceRow[j] < 255)
					{
						if (sourceRow[j] == 0)
						{
							sourceRow[j - 3] = destRow[j - 3];
							sourceRow[j - 2] = destRow[j - 2];
							sourceRow[j - 1] = destRow[j - 1];
							sourceRow[j] = destRow[j];
						}
						else
						{
							sourceRow[j - 3] = BlendChannel(destRow[j - 3], sourceRow[j - 3], sourceRow[j]);
							sourceRow[j - 2] = BlendChannel(destRow[j - 2], sourceRow[j - 2], sourceRow[j]);
							sourceRow[j - 1] = BlendChannel(destRow[j - 1], sourceRow[j - 1], sourceRow[j]);
							// The result alpha is 255 over an opaque destination, stays the source
							// alpha over a transparent one, and is otherwise 1-(1-as)(1-ad).
							// Example: 128 over 128 gives 191.
							if (destRow[j] == 255)
							{
								sourceRow[j] = 255;
							}
							else if (destRow[j] != 0)
							{
								double transparency = (255 - sourceRow[j]) / 255.0 * ((255 - destRow[j]) / 255.0);
								sourceRow[j] = (byte)((1.0 - transparency) * 255.0);
							}
						}
					}
				}
				Marshal.Copy(sourceRow, 0, new IntPtr(destAddress), rowLength);
				sourceAddress += sourceStride;
				destAddress += destStride;
				progress += progressStep;
				if (progressHandler != null && progress - lastReportedProgress > 1f)
				{
					lastReportedProgress = progress;
					ProgressEventArgs progressEventArgs = new ProgressEventArgs((int)Math.Round((double)progress), true);
					progressHandler(null, progressEventArgs);
					if (progressEventArgs.CanCancel && progressEventArgs.Cancel)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}

namespace ColorConversion
{
	/// <summary>
	/// Runs work items on worker threads: a batch of items shared by up to the given number of
	/// threads, or one method on a background thread.
	/// </summary>
	internal static partial class WorkerThreadPool
	{
		internal static void SetMaxWorkers(int maxWorkers)
		{
			// Zero or negative values become 1.
			WorkerThreadPool.maxWorkers = Math.Max(1, maxWorkers);
		}

		internal static void Initialize(int maxWorkers)
		{
			WorkerThreadPool.SetMaxWorkers(maxWorkers);
		}

		internal static void Execute(WorkItem[] workItems)
		{
			// Uses the current pool limit and the calling thread's priority.
			WorkerThreadPool.Run(workItems, WorkerThreadPool.maxWorkers, Thread.CurrentThread.Priority);
		}

		/// <summary>
		/// Runs the method on a new background thread and returns at once.
		/// </summary>
		internal static void Run(ParameterizedThreadStart start, object state, ThreadPriority priority)
		{
			// The thread is neither tracked nor joined, so the caller is not told when it ends.
			Thread thread = new Thread(start);
			thread.Name = WorkerThreadPool.ThreadNamePrefix;
			thread.IsBackground = true;
			thread.Priority = priority;
			thread.Start(state);
		}

		/// <summary>
		/// Runs every work item on up to maxThreads threads (the calling thread is one of them) and
		/// returns when all items are done. The first exception of an item is thrown again here.
		/// </summary>
		internal static void Run(WorkItem[] workItems, int maxThreads, ThreadPriority priority)
		{
			// Null or empty input returns without starting any thread.
			if (workItems == null || workItems.Length == 0)
				return;
			WorkBatch batch = new WorkBatch();
			batch.workItems = workItems;
			batch.nextIndex = -1;
			batch.isRunning = true;
			batch.priority = priority;
			// Example: 10 items, maxThreads 8 and a pool limit of 4 give 4 threads, 3 of them new;
			// 2 items give 2; maxThreads 0 gives 1 and no new thread.
			int threadCount = Math.Min(workItems.Length, Math.Max(1, Math.Min(maxThreads, WorkerThreadPool.maxWorkers)));
			WorkerTask[] tasks = new WorkerTask[threadCount];
			Thread[] threads = new Thread[threadCount - 1];
			for (int i = 0; i < threadCount; i++)
				tasks[i] = new WorkerTask(batch);
			for (int i = 0; i < threads.Length; i++)
			{
				threads[i] = new Thread(new ParameterizedThreadStart(WorkerThreadPool.RunWorker));
				threads[i].Name = WorkerThreadPool.ThreadNamePrefix;
				threads[i].IsBackground = true;
				threads[i].Priority = priority;
				// tasks[0] is kept for the calling thread, so thread i runs task i+1.
				threads[i].Start(tasks[i + 1]);
			}
			// The calling thread works on the batch too and returns here only when no index is
			// left for it; the joins then wait for the other threads.
			WorkerThreadPool.RunWorker(tasks[0]);
			for (int i = 0; i < threads.Length; i++)
				threads[i].Join();
			batch.isRunning = false;
			for (int i = 0; i < tasks.Length; i++)
			{
				// Errors are checked in task order, so the one thrown belongs to the
				// lowest-numbered failing task, not the earliest failure in time, and it is thrown
				// only after every item has been run.
				if (tasks[i].Error != null)
					throw tasks[i].Error;
			}
		}

		/// <summary>
		/// One worker of a batch: takes the next item of the batch until none is left.
		/// </summary>
		private class WorkerTask
		{
			private WorkBatch batch;

			internal Exception Error;

			internal WorkerTask(WorkBatch batch)
			{
				this.batch = batch;
			}

			internal void Run()
			{
				while (true)
				{
					// Each index goes to exactly one task; once past the end, every task stops on
					// its next increment.
					int index = Interlocked.Increment(ref this.batch.nextIndex);
					if (index >= this.batch.workItems.Length)
						return;
					try
					{
						this.batch.workItems[index].Execute();
					}
					catch (Exception ex)
					{
						// A task keeps only its first error and goes on with the next item after
						// any failure.
						if (this.Error == null)
							this.Error = ex;
					}
				}
			}
		}
	}
}

namespace ColorConversion
{
	/// <summary>
	/// A work item that reports its progress in steps through a progress tracker shared by all
	/// items of one operation.
	/// </summary>
	internal abstract class ProgressiveTask : WorkItem
	{
		/// <summary>
		/// Passed as the sender of each progress report.
		/// </summary>
		private object state;

		private EventHandler<ProgressEventArgs> progressHandler;

		private ProgressTracker progressTracker;

		protected ProgressiveTask(object state, EventHandler<ProgressEventArgs> progressHandler, ProgressTracker progressTracker)
		{
			this.state = state;
			this.progressHandler = progressHandler;
			this.progressTracker = progressTracker;
		}

		/// <summary>
		/// Reports one step; returns false when the operation is canceled.
		/// </summary>
		internal bool CallReportProgress(bool canCancel)
		{
			// Without a tracker every step succeeds, so the item can never be canceled through
			// progress.
			if (this.progressTracker == null)
				return true;
			return this.progressTracker.ReportStep(this.state, this.progressHandler, canCancel);
		}
	}
}
