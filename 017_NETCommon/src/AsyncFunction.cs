using System;
using System.ComponentModel;

namespace NETCommon
{
    /// <summary>
    /// Runs a function on a background thread; the function polls CancellationPending to stop, and
    /// the completed callback runs when it has returned.
    /// </summary>
    public class AsyncFunction : IDisposable
    {
        private BackgroundWorker worker = new BackgroundWorker();

        public AsyncFunction(Action<object> completed)
        {
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                if (completed != null)
                    completed(e.Result);
            };
        }

        public void Run(Action<object> function)
        {
            worker.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                function(e.Argument);
            };
            worker.RunWorkerAsync();
        }

        public void Cancel()
        {
            worker.CancelAsync();
        }

        public bool CancellationPending
        {
            get { return worker.CancellationPending; }
        }

        public void Dispose()
        {
            worker.Dispose();
        }
    }
}
