namespace ColorConversion {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs;
    using Vintasoft.Imaging.Codecs.Decoders;
    using Vintasoft.Imaging.Codecs.Encoders;
    using Vintasoft.Imaging.UI;

    internal partial class ViewerTaskQueue: IDisposable {
        ImageViewerBase viewer;
        ImageViewer imageViewer;
        ThumbnailViewer thumbnailViewer;
        Queue<ViewerTask> tasks;
        Queue<ViewerTask> pendingTasks;
        object syncObject;
        Thread workerThread;
        bool isProcessing;
        VintasoftImage currentImage;
        bool isSuspended;
        int taskCount;
        ViewerTask currentTask;
        /// <summary>
        /// volatile because the worker loop reads this flag without taking syncObject, while other
        /// threads set it.
        /// </summary>
        volatile bool isDisposed;
        bool isPaused;
        bool repaintRequested;
        bool loadRequested;
        EventHandler<ImageLoadedEventArgs> imageLoaded;

        /// <summary>
        /// One of imageViewer and thumbnailViewer is null, depending on the viewer type.
        /// Registering lets ViewerTaskRegistry drive this queue from other threads.
        /// </summary>
        internal ViewerTaskQueue(ImageViewerBase imageViewer) {
            this.viewer = imageViewer;
            this.viewer.Disposed += new EventHandler(ImageDisplayProcessor_Disposed);

            this.imageViewer = imageViewer as ImageViewer;
            this.thumbnailViewer = imageViewer as ThumbnailViewer;

            #region Setup actions queue/sync object

            this.syncObject = new object();

            #endregion

            #region Setup tasks queue

            this.tasks = new Queue<ViewerTask>();
            this.pendingTasks = new Queue<ViewerTask>();
            ViewerTaskRegistry.Register(this);
            #endregion
        }

        public void Dispose() {
            // The flag is set first so the worker loop exits. Its exit clears workerThread, which
            // is polled at most 4 times, 2 ms apart.
            this.isDisposed = true;
            int countDown;
            for (countDown = 0; countDown < 4; countDown++) {
                if (this.workerThread == null) {
                    break;
                }
                Thread.Sleep(2);
            }
            Thread thread = this.workerThread;
            {
                thread = this.workerThread;
                if (thread != null) {
                    // The thread is unregistered even if the worker has not exited within the
                    // wait.
                    ImagingEnvironment.UnregisterThread(this.workerThread);
                }
                this.workerThread = null;
                bool lockWasTaken2 = false;
                object syncRoot = default;
                try {
                    Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                    if (this.pendingTasks != null) {
                        this.pendingTasks.Clear();
                    }
                    if (this.tasks != null) {
                        this.tasks.Clear();
                    }
                } finally {
                    if (lockWasTaken2) Monitor.Exit(syncRoot);
                }
                // A new delegate with the same target and method removes the handler added in the
                // constructor.
                this.viewer.Disposed -= new EventHandler(this.ImageDisplayProcessor_Disposed);
            }
            // Unregister tolerates a queue that is already gone, since WorkerLoop also
            // unregisters.
            ViewerTaskRegistry.Unregister(this);
        }

        internal void RequestFullRepaint() {
            // On the worker, the repaint is queued; any other thread runs it at once.
            if (this.RunsOnWorker()) {
                this.Enqueue(new RepaintTask());
                return;
            }

            this.RunTaskNow(new RepaintTask());
        }

        internal void RequestRepaint(Rectangle clipRectangle) {
            if (this.RunsOnWorker()) {
                this.Enqueue(new RepaintTask(clipRectangle));
                return;
            }

            this.RunTaskNow(new RepaintTask(clipRectangle));
        }

        internal void FinishLoading(bool abort) {
            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                this.isProcessing = false;
                this.currentTask = null;
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }

            // ImageLoaded is raised only for an ImageViewer and only on abort, after syncObject is
            // released.
            if (this.imageViewer != null) {
                if (abort) {
                    this.RaiseImageLoaded(this.currentImage);
                }
            }
        }

        internal void EnqueueImageReload(VintasoftImage image, ImageReloadEventArgs e) {
            this.Enqueue(new ImageReloadTask(image, e));
        }

        internal void EnqueueImageEvent(VintasoftImage image, EventArgs e) {
            this.Enqueue(new ImageEventTask(image, e));
        }

        internal void EnqueueImageLoad(VintasoftImage image) {
            this.Enqueue(new ImageLoadTask(image));
        }

        internal void EnqueueStateChange(bool emergency) {
            this.Enqueue(new StateChangeTask(emergency));
        }

        internal void ResetCurrentImage() {
            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                this.isProcessing = false;
                this.currentTask = null;
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }

        internal void EnqueueImageProgress(VintasoftImage image, ProgressEventArgs e) {
            this.EnqueueProgressTask(new ImageProgressTask(image, e));
        }

        internal void StartWorker() {
            if (this.workerThread == null) {
                this.workerThread = WorkerThreadPool.StartBackgroundThread(new ThreadStart(this.WorkerLoop));

                this.workerThread.Name = this.viewer.GetType().ToString();
            }
        }

        void Enqueue(ViewerTask task) {
            // Tasks enqueued after disposal are dropped without notice.
            if (!this.isDisposed) {
                bool lockWasTaken2 = false;
                object syncRoot = default;
                try {
                    Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                    this.tasks.Enqueue(task);
                    // Off the worker, every non-progress task also triggers a queued task at once.
                    // Progress tasks wait for the worker.
                    if (!this.RunsOnWorker() && task.GetKind() != ColorComponent.Progress) {
                        this.RunNextTask();
                    }
                }
                finally {
                    if (lockWasTaken2) Monitor.Exit(syncRoot);
                }
            }
        }

        internal void Pause() {
            if (this.isDisposed) {
                return;
            }

            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                this.isPaused = true;
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }
        internal void ClearQueues() {
            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                this.tasks.Clear();
                this.pendingTasks.Clear();
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }

        internal void Suspend() {
            if (this.isDisposed) {
                return;
            }

            // Suspend is idempotent; a second call returns before pausing again.
            if (this.isSuspended) {
                return;
            }

            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                this.isPaused = true;
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
            // This waits for the running task to end, pumping window messages meanwhile.
            // isSuspended becomes true only after that.
            while (this.isProcessing) {
                Application.DoEvents();
                Thread.Sleep(1);
            }
            this.isSuspended = true;
        }

        internal void Resume() {
            if (this.isDisposed) {
                return;
            }

            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);
                // Resume clears both the pause set by Pause and the pause set by Suspend.
                this.isPaused = false;
                this.isSuspended = false;
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }

        void WorkerLoop() {
            try {
                while (!this.isDisposed) {
                    // Paused or idle, the loop polls every 1 ms rather than waiting on a signal.
                    if (this.isPaused) {
                        Thread.Sleep(1);
                        continue;
                    }

                    if (!this.RunNextTask()) {
                        if (this.isDisposed) {
                            break;
                        }
                        Thread.Sleep(1);
                        continue;
                    }
                }
            }
            catch (ThreadInterruptedException) {
                return;
            }
            catch (ThreadAbortException) {
                return;
            }

            // On a normal exit, workerThread is cleared last; Dispose waits for this.
            ViewerTaskRegistry.Unregister(this);

            this.workerThread = null;
        }

        /// <summary>
        /// This scans leading Progress and Repaint tasks and stops at the first other kind. Only
        /// the last progress task is kept and returned; if there is none, the given task is
        /// returned. For example, [Repaint A, Progress p1, Repaint B, Image] returns p1 and leaves
        /// [merged A+B, Image].
        /// </summary>
        ViewerTask CollapsePendingTasks(ViewerTask task) {
            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = this.syncObject, ref lockWasTaken2);

                int queueSize = this.tasks.Count;
                int countDown = 0;
                Queue<ViewerTask> reloadQueue = null;
                for (; countDown < queueSize; countDown++) {
                    var taskType = this.tasks.Peek().GetKind();

                    if (taskType == ColorComponent.Progress) {
                        task = this.tasks.Dequeue();
                    }

                    else if (taskType == ColorComponent.Repaint) {
                        if (reloadQueue == null) {
                            reloadQueue = new Queue<ViewerTask>();
                        }
                        reloadQueue.Enqueue(this.tasks.Dequeue());
                    } else {
                        break;
                    }
                }

                if (reloadQueue != null) {
                    RepaintTask mergedTask = (RepaintTask)this.MergeRepaintTasks(reloadQueue, (RepaintTask)reloadQueue.Dequeue());
                    reloadQueue.Clear();
                    reloadQueue.Enqueue(mergedTask);

                    while (this.tasks.Count > 0) {
                        reloadQueue.Enqueue(this.tasks.Dequeue());
                    }
                    // The queue object is replaced, so a reference to tasks is only valid while
                    // syncObject is held.
                    this.tasks = reloadQueue;
                }
            }
            finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }

            return task;
        }

        void RaiseImageLoaded(VintasoftImage image) {
            if (this.imageLoaded != null) {
                this.imageLoaded(this, new ImageLoadedEventArgs(image));
            }
        }

        void ImageDisplayProcessor_Disposed(object sender, EventArgs e) {
            this.isDisposed = true;
        }

        internal void RemoveImageLoaded(EventHandler<ImageLoadedEventArgs> value) {
            // This is lock-free removal. If another thread changed the delegate between the read
            // and the swap, the loop retries with the new value.
            EventHandler<ImageLoadedEventArgs> current = this.imageLoaded;
            EventHandler<ImageLoadedEventArgs> previous;
            do {
                previous = current;
                EventHandler<ImageLoadedEventArgs> updated = (EventHandler<ImageLoadedEventArgs>)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.imageLoaded, updated, previous);
            } while (current != previous);
        }
    }

    internal partial class RepaintTask: ViewerTask {
        /// <summary>
        /// Empty means the whole viewer; the parameterless constructor makes a full repaint.
        /// </summary>
        Rectangle region = Rectangle.Empty;
        internal RepaintTask()
            : base(ColorComponent.Repaint) {
        }

        internal RepaintTask(Rectangle clipRectangle)
            : this() {
            this.region = clipRectangle;
        }
        internal void MergeRegion(Rectangle clipRectangle) {
            // Merging with a full repaint gives a full repaint, and once full the region stays
            // full. For example, (0,0,10,10) merged with (5,5,10,10) gives (0,0,15,15).
            if (clipRectangle.IsEmpty) {
                this.region = Rectangle.Empty;
                return;
            }

            if (!this.region.IsEmpty) {
                this.region = Rectangle.Union(this.region, clipRectangle);
            }
        }
    }
}
