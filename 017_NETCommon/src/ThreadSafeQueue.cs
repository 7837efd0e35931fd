using System;
using System.Collections.Generic;
using System.Threading;

namespace NETCommon
{
    /// <summary>
    /// The ThreadSafeQueue provides a thread-safe queue for inter-thread
    /// communication of data.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ThreadSafeQueue<T> where T:class
    {
        Queue<T> queue = new Queue<T>();
        private int timeout = 2000;

        public ThreadSafeQueue() { }

        /// <summary>
        /// Number of items waiting in the queue.
        /// </summary>
        public int Count
        {
            get { lock (queue) return queue.Count; }
        }

        private void EnqueueFunction(T t)
        {
            if (AcquireLock())
            {
                try
                {
                    // When the lock times out the item is silently dropped.
                    queue.Enqueue(t);
                }
                finally
                {
                    ReleaseLock();
                }
            }
        }
        private T DequeueFunction()
        {
            if (AcquireLock())
            {
                try
                {
                    if (queue.Count > 0)
                        return queue.Dequeue();
                    else
                        return default(T);
                }
                finally
                {
                    ReleaseLock();
                }

            }
            else
                return default(T);
        }

        private Boolean AcquireLock()
        {
            try
            {
                // Each try waits up to 10 ms, so the default of 2000 gives 200 tries. A timeout
                // below 10 makes zero tries, and the lock is never taken.
                int retries = timeout / 10;

                while (retries-- > 0)
                {
                    if (Monitor.TryEnter(queue, 10))
                        return true;

                    System.Threading.Thread.Sleep(0);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        private void ReleaseLock()
        {
            try { Monitor.Exit(queue); }
            catch { }
        }
        private delegate void EnqueueDelegate(T t);
        private delegate T DequeueDelegate();

        /// <summary>
        /// This function enqueues data into a queue, asynchronously if requested.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="async"></param>
        public void Enqueue(T t, Boolean async)
        {
            EnqueueDelegate del = new EnqueueDelegate(EnqueueFunction);
            if (async)
                del.BeginInvoke(t, null, null);
            else
                del.Invoke(t);
        }
        /// <summary>
        /// This function waits for a result to be dequeued and then blocks until it is finished
        /// </summary>
        /// <returns></returns>
        public T Dequeue()
        {
            DequeueDelegate del = new DequeueDelegate(DequeueFunction);
            // The work runs on a pool thread while this thread spins until it is done, so the call
            // still blocks. Dequeue never waits for an item to arrive.
            IAsyncResult result =  del.BeginInvoke(null, null);

            while (!result.IsCompleted)
            {
                Thread.Sleep(0);
            }

            return del.EndInvoke(result);
        }
        /// <summary>
        /// This function acquires a queue lock, iterates over the queue and applies the predicate to each item. Once
        /// the predicate yields true, the object is returned or null is returned at the end of the enumeration.
        /// Note that the returned object exists in the queue, it is not dequeued.
        /// </summary>
        /// <param name="pred"></param>
        /// <returns></returns>
        public T Find(Predicate<T> pred)
        {
            if (!AcquireLock())
                return null;

            try
            {
                foreach (T t in queue)
                {
                    // Returns while the lock is held; the finally still releases it.
                    if (pred(t)) return t;
                }
            }
            finally
            {
                ReleaseLock();
            }
            return null;
        }
    }
}
