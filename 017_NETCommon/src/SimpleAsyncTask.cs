using System;
using System.ComponentModel;

namespace NETCommon
{
    public delegate void SimpleAsyncTaskDelegate(object data);

    /// <summary>
    /// Event data of SimpleAsyncTask.AsyncOperationFinished.
    /// </summary>
    public class AsyncOperationFinishedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Runs a task once on a background thread and raises AsyncOperationFinished when it has
    /// ended, whether or not it threw.
    /// </summary>
    public class SimpleAsyncTask
    {
        private SimpleAsyncTaskDelegate task;

        public event EventHandler<AsyncOperationFinishedEventArgs> AsyncOperationFinished;

        public SimpleAsyncTask(SimpleAsyncTaskDelegate task)
        {
            this.task = task;
        }

        public void Start(object data)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                task(e.Argument);
            };
            worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                worker.Dispose();
                EventHandler<AsyncOperationFinishedEventArgs> ev = AsyncOperationFinished;
                if (ev != null)
                    ev(this, new AsyncOperationFinishedEventArgs());
            };
            worker.RunWorkerAsync(data);
        }
    }
}
