using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Renders the thumbnails of the images of a <see cref="ThumbnailViewer"/> on background threads, the visible
    /// thumbnails first (only those when the viewer generates only visible thumbnails), and tells the viewer about
    /// each rendered thumbnail, each error and the progress.
    /// </summary>
    internal class ThumbnailRenderingQueue
    {
        ThumbnailViewer viewer;
        object sync = new object();
        int threadCount = 1;
        int runningThreads;
        int generation;
        Queue<VintasoftImage> pending = new Queue<VintasoftImage>();
        int total;
        int done;
        int firstVisibleIndex = -1;
        int lastVisibleIndex = -1;

        internal ThumbnailRenderingQueue(ThumbnailViewer viewer)
        {
            this.viewer = viewer;
        }

        /// <summary>
        /// Gets or sets the count of rendering threads.
        /// </summary>
        internal int ThreadCount
        {
            get { return threadCount; }
            set { threadCount = value; }
        }

        /// <summary>
        /// Gets whether thumbnails are being rendered.
        /// </summary>
        internal bool IsBusy
        {
            get { lock (sync) return runningThreads > 0; }
        }

        /// <summary>
        /// Sets the range of the visible thumbnails, which are rendered first.
        /// </summary>
        internal void SetVisibleRange(int first, int last)
        {
            lock (sync)
            {
                firstVisibleIndex = first;
                lastVisibleIndex = last;
            }
        }

        /// <summary>
        /// Raises the ThumbnailAdded event of the viewer for a thumbnail of an added image.
        /// </summary>
        internal void OnThumbnailAdding(ThumbnailEventArgs e)
        {
            viewer.RaiseThumbnailAdded(viewer, e);
        }

        /// <summary>
        /// Queues the images whose thumbnails are not rendered at the thumbnail size of the viewer and starts the
        /// rendering threads.
        /// </summary>
        internal void GenerateImagesThumbnailsAsync()
        {
            VintasoftImage[] images;
            lock (viewer.Images)
                images = viewer.Images.ToArray();
            Size size = viewer.ThumbnailSize;
            lock (sync)
            {
                pending.Clear();
                int first = Math.Max(0, firstVisibleIndex);
                int last = lastVisibleIndex < 0 ? images.Length - 1 : Math.Min(lastVisibleIndex, images.Length - 1);
                List<int> order = new List<int>();
                for (int i = first; i <= last; i++)
                    order.Add(i);
                if (!viewer.GenerateOnlyVisibleThumbnails)
                    for (int i = 0; i < images.Length; i++)
                        if (i < first || i > last)
                            order.Add(i);
                foreach (int i in order)
                    if (!images[i].IsDisposed && !images[i].Thumbnail.IsThumbnailImageCached(size.Width, size.Height))
                        pending.Enqueue(images[i]);
                total = pending.Count;
                done = 0;
                if (total == 0)
                    return;
                while (runningThreads < threadCount)
                {
                    runningThreads++;
                    Thread thread = new Thread(Run);
                    thread.IsBackground = true;
                    thread.Start(generation);
                }
            }
        }

        /// <summary>
        /// Drops the queued images; thumbnails being rendered are finished.
        /// </summary>
        internal void CancelImagesThumbnailGeneration()
        {
            lock (sync)
            {
                pending.Clear();
                generation++;
            }
        }

        /// <summary>
        /// Stops the rendering of the current thumbnails: rendered thumbnails of a cancelled generation are not
        /// reported.
        /// </summary>
        internal void CancelImageThumbnailGeneration()
        {
            lock (sync)
                generation++;
        }

        /// <summary>
        /// A rendering thread: takes queued images until the queue is empty.
        /// </summary>
        void Run(object startGeneration)
        {
            while (true)
            {
                VintasoftImage image;
                int myGeneration;
                lock (sync)
                {
                    if (pending.Count == 0)
                    {
                        runningThreads--;
                        return;
                    }
                    image = pending.Dequeue();
                    myGeneration = generation;
                }
                if (image.IsDisposed)
                    continue;
                Thumbnail thumbnail = image.Thumbnail;
                Size size = viewer.ThumbnailSize;
                viewer.RaiseThumbnailLoading(new ThumbnailEventArgs(thumbnail));
                Exception error = null;
                try
                {
                    thumbnail.Render(size.Width, size.Height);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                int progress;
                lock (sync)
                {
                    if (myGeneration != generation)
                        continue;
                    done++;
                    progress = total == 0 ? 100 : done * 100 / total;
                }
                if (viewer.IsDisposed)
                    continue;
                if (error != null)
                    viewer.RaiseThumbnailLoadingException(new ThumbnailLoadingExceptionEventArgs(thumbnail, error));
                else
                    viewer.HandleThumbnailLoaded(thumbnail);
                viewer.OnThumbnailsLoadingProgress(new ThumbnailsLoadingProgressEventArgs(progress));
            }
        }
    }
}
