/*
 * Holds a lock-guarded first-in, first-out list of handler and state pairs. Enqueue adds a pair,
 * and ProcessNext removes the oldest pair under the same lock and runs it after the lock is
 * released. A state that is an Exception is thrown instead of being passed to its handler.
 */
namespace App
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    internal class AsyncEventQueue
    {
        private Queue<QueuedCallback> queue = new Queue<QueuedCallback>();

        internal void Enqueue(BlockPayloadHandler handler, object state)
        {
            Monitor.Enter(this.queue);
            try
            {
                this.queue.Enqueue(new QueuedCallback(handler, state));
            }
            finally
            {
                Monitor.Exit(this.queue);
            }
        }

        internal bool ProcessNext()
        {
            Monitor.Enter(this.queue);
            QueuedCallback callback;
            try
            {
                // An empty queue yields null here, which makes ProcessNext return false without
                // running anything.
                callback = (this.queue.Count > 0) ? this.queue.Dequeue() : null;
            }
            finally
            {
                Monitor.Exit(this.queue);
            }
            if (callback == null)
            {
                return false;
            }
            // The callback runs outside the lock, so other threads can keep enqueuing while a long
            // handler executes.
            callback.Invoke();
            return true;
        }


        private class QueuedCallback
        {
            private object state;
            private BlockPayloadHandler handler;

            internal QueuedCallback(BlockPayloadHandler handler, object state)
            {
                this.state = state;
                this.handler = handler;
            }

            internal void Invoke()
            {
                // A stored Exception propagates out of ProcessNext on the calling thread, and the
                // handler is not called for that entry.
                if (this.state is Exception)
                {
                    throw ((Exception)this.state);
                }
                this.handler(this.state);
            }
        }
    }
}
