using System;
using System.Threading;

namespace Moose.Util.Threading
{
    /// <summary>
    /// Defines a class which represents a thread that is also a
    /// container for a queue of Runnable work items
    /// </summary>
    public abstract class WorkerThread : IDisposable
    {
        /// <summary>
        /// Guards disposed_ so that only the first shutdown call does the teardown.
        /// </summary>
        protected object disposedLock_ = new object();
        protected bool disposed_;

        /// <summary>
        /// A handle to an EventWaitHandle used to signal for threading
        /// </summary>
        protected EventWaitHandle work_;
        
        /// <summary>
        /// An EventWaitHandle handle used to wait for quit
        /// </summary>
        protected EventWaitHandle quit_ = new ManualResetEvent(false);

        /// <summary>
        /// A list of EventWaitHandles used to wait by the thread_
        /// </summary>
        protected WaitHandle[] handles_;

        /// <summary>
        /// The actual thread which gets run
        /// </summary>
        protected Thread thread_;

        /// <summary>
        /// Any initialization by super class for the EventWaitHandle object
        /// </summary>
        /// <returns>EventWaitHandle object</returns>
        protected abstract EventWaitHandle initWorkHandle();


        /// <summary>
        /// Enqueues a Runnable object
        /// </summary>
        public abstract void enqueueImpl(Runnable r);

        /// <summary>
        /// Any work for the thread to do
        /// </summary>
        protected abstract void work();

        /// <summary>
        /// Construtor which initializes and starts a thread 
        /// </summary>
        public WorkerThread()
        {
            // Runs the derived override before the derived constructor body, so it may rely only
            // on the derived class's field initializers.
            work_ = initWorkHandle();
            // Order matters: WaitAny returns the lowest signaled index, so pending work at index 0
            // wins over quit at index 1.
            handles_ = new WaitHandle[] { work_, quit_ };
            initThread();
            thread_.Start();
        }

        /// <summary>
        /// Enqueues a Runnable object
        /// </summary>
        public void enqueue(Runnable r)
        {
            // A zero timeout polls the quit state without blocking; once quit is set, new items
            // are dropped.
            if (quit_.WaitOne(0, false))
            {
                // no need to log this, common thing
                return;
            }
            enqueueImpl(r);
        }

        /// <summary>
        /// Is any clean up work to be done
        /// </summary>
        protected void finishStep()
        {
        }

        /// <summary>
        /// Helper function which runs any work needed for the thread
        /// </summary>
        protected void run()
        {
            while (true)
            {
                // Index 0 is work_ and index 1 is quit_, as ordered in the constructor.
                int index = WaitHandle.WaitAny(handles_);
                if (index == 0)
                {
                    work();
                    finishStep();
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Any cleanup work by super class
        /// </summary>
        protected virtual void cleanup()
        {
        }

        /// <summary>
        /// Function which shuts down the thread, whether to abort
        /// </summary>
        /// <param name="abort">stop the current process</param>
        protected void shutdown(bool abort)
        {
            bool bWasDisposed;
            // Test-and-set under the lock, so concurrent callers cannot both run the teardown.
            lock (disposedLock_)
            {
                bWasDisposed = disposed_;
                disposed_ = true;
            }

            if (!bWasDisposed)
            {
                if (abort)
                {
                    // Clearing a pending work signal lets quit win the next WaitAny. Without this,
                    // queued work would run first.
                    work_.Reset(); // stop current action
                }
                quit_.Set();
                // The handles are closed only after the thread exits, so run never waits on a
                // closed handle.
                thread_.Join(); // wait for current action to stop
                work_.Close();  // close the handles
                quit_.Close();
                cleanup();
            }
        }

        /// <summary>
        /// Helper function which stops the current process
        /// </summary>
        public void shutdown()
        {
            shutdown(true);
        }

        /// <summary>
        /// Helper function which is a clean shutdown sequence
        /// </summary>
        public void cleanShutdown()
        {
            shutdown(false);
        }

        /// <summary>
        /// Dispose the worker thread resources created
        /// </summary>
        public void Dispose()
        {
            shutdown(true);
        }

        /// <summary>
        /// A helper function which initializes a thread to be in background
        /// </summary>
        protected void initThread()
        {
            thread_ = new Thread(run);
            // A background thread does not keep the process alive if shutdown is never called.
            thread_.IsBackground = true;
        }
    }
}
