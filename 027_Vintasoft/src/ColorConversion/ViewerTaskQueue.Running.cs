namespace ColorConversion {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using Vintasoft.Imaging.UI;

    /// <summary>
    /// The rest of the task queue of a viewer (ViewerTaskQueue.cs): tasks run on the calling thread until the
    /// viewer starts its worker (first paint), then the worker takes them from the queue.
    /// </summary>
    internal partial class ViewerTaskQueue {
        /// <summary>
        /// Returns whether tasks go through the worker thread.
        /// </summary>
        bool RunsOnWorker() {
            return this.workerThread != null;
        }

        /// <summary>
        /// Returns whether the queue is disposed.
        /// </summary>
        internal bool IsDisposed() {
            return this.isDisposed;
        }

        internal bool IsWorkerStarted() {
            return this.workerThread != null;
        }

        internal ViewerTask GetCurrentTask() {
            return this.currentTask;
        }

        /// <summary>
        /// Queues a progress task; it does not wake the queue (see Enqueue).
        /// </summary>
        void EnqueueProgressTask(ViewerTask task) {
            this.Enqueue(task);
        }

        /// <summary>
        /// Merges the repaint tasks of the queue into the first one.
        /// </summary>
        ViewerTask MergeRepaintTasks(Queue<ViewerTask> queue, RepaintTask first) {
            while (queue.Count > 0) {
                first.MergeRegion(((RepaintTask)queue.Dequeue()).GetInvalidateRect());
            }
            return first;
        }

        /// <summary>
        /// Runs the task at once on the calling thread.
        /// </summary>
        void RunTaskNow(ViewerTask task) {
            this.RunTask(task);
        }

        /// <summary>
        /// Runs the next task of the queue; returns false when there is none.
        /// </summary>
        internal bool RunNextTask() {
            ViewerTask task = this.CollapsePendingTasks(null);
            if (task == null) {
                lock (this.syncObject) {
                    if (this.isDisposed || this.tasks.Count == 0) {
                        return false;
                    }
                    task = this.tasks.Dequeue();
                }
            }
            this.RunTask(task);
            return true;
        }

        void RunTask(ViewerTask task) {
            lock (this.syncObject) {
                this.isProcessing = true;
                this.currentTask = task;
                ImageLoadTask loadTask = task as ImageLoadTask;
                if (loadTask != null) {
                    this.currentImage = loadTask.Image;
                }
            }
            RepaintTask repaintTask = task as RepaintTask;
            Rectangle rect = repaintTask != null ? repaintTask.GetInvalidateRect() : Rectangle.Empty;
            try {
                if (this.viewer.InvokeRequired) {
                    if (this.viewer.IsHandleCreated && !this.viewer.IsDisposed) {
                        this.viewer.BeginInvoke(new MethodInvoker(delegate { Invalidate(rect); }));
                    }
                } else {
                    Invalidate(rect);
                }
            } finally {
                lock (this.syncObject) {
                    this.isProcessing = false;
                }
            }
        }

        void Invalidate(Rectangle rect) {
            if (this.viewer.IsDisposed) {
                return;
            }
            if (rect.IsEmpty) {
                this.viewer.Invalidate();
            } else {
                this.viewer.Invalidate(rect);
            }
        }
    }
}
