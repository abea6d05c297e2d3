/*
 * Runs queued Runnable items one at a time in arrival order on the WorkerThread; enqueueImpl adds
 * work from any thread under a lock and then signals the auto-reset handle.
 */
using System.Collections.Generic;
using System.Threading;

namespace Moose.Util.Threading
{
    /// <summary>
    /// A WorkerThread that runs its queued Runnable items one after the other, in order
    /// </summary>
    public class ServiceThread : WorkerThread
    {
        private Queue<Runnable> queue_ = new Queue<Runnable>();

        protected override EventWaitHandle initWorkHandle()
        {
            return new AutoResetEvent(false);
        }

        public override void enqueueImpl(Runnable r)
        {
            lock (queue_)
            {
                queue_.Enqueue(r);
            }
            work_.Set();
        }

        protected override void work()
        {
            while (true)
            {
                Runnable r;
                lock (queue_)
                {
                    // The item runs outside the lock so other threads can enqueue meanwhile; an
                    // empty queue ends this pass.
                    if (queue_.Count == 0)
                        return;
                    r = queue_.Dequeue();
                }
                r.run();
            }
        }

        protected override void cleanup()
        {
            lock (queue_)
            {
                queue_.Clear();
            }
        }
    }
}
