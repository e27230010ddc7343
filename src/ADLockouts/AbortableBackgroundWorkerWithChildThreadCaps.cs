using System.Collections.Generic;
using System.Threading;

namespace ADLockouts
{
    public delegate void ChildThreadMethod();

    /// <summary>
    /// A worker that also owns child threads: they are created first, then started together, and
    /// Abort ends them along with the worker.
    /// </summary>
    public class AbortableBackgroundWorkerWithChildThreadCaps : AbortableBackgroundWorker
    {
        protected List<Thread> childThreads = new List<Thread>();

        /// <summary>
        /// Forgets the child threads of an earlier run; it does not stop them.
        /// </summary>
        public void ResetChildThreads()
        {
            lock (childThreads)
                childThreads.Clear();
        }

        public Thread CreateChildThreadNoStart(ChildThreadMethod AMethod)
        {
            Thread thread = new Thread(() => AMethod());
            thread.IsBackground = true;
            lock (childThreads)
                childThreads.Add(thread);
            return thread;
        }

        /// <summary>
        /// Starts every child thread and returns only when all of them have ended.
        /// </summary>
        public void RunChildThreads()
        {
            List<Thread> threads;
            lock (childThreads)
                threads = new List<Thread>(childThreads);
            foreach (Thread thread in threads)
                thread.Start();
            foreach (Thread thread in threads)
                thread.Join();
        }

        public override void Abort()
        {
            lock (childThreads)
                foreach (Thread thread in childThreads)
                    if (thread.IsAlive)
                        thread.Abort();
            base.Abort();
        }
    }

    /// <summary>
    /// The kind of UserState that frmMain's search workers report progress with.
    /// </summary>
    public class AbortableBackgroundWorkerProgressArgs
    {
    }
}
