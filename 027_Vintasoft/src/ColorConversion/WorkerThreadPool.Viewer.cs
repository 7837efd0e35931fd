using System.Threading;

using Vintasoft.Imaging;

namespace ColorConversion
{
	internal static partial class WorkerThreadPool
	{
		/// <summary>
		/// Starts the method on a new registered background thread and returns the thread.
		/// </summary>
		internal static Thread StartBackgroundThread(ThreadStart start)
		{
			Thread thread = new Thread(start);
			thread.IsBackground = true;
			ImagingEnvironment.RegisterThread(thread);
			thread.Start();
			return thread;
		}
	}
}
