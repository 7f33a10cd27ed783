/*
 * Runs an IThreadable on a thread-pool thread and reports completion through
 * WorkerThreadFinishedEvent, along with any exception Run threw. Cancellation is cooperative:
 * Terminate only sets a flag. The work must read that flag through IsAbortRequested on the worker
 * passed to Run.
 */
using System;
using System.Threading;

namespace BrariVan.Utility.Threading
{
    /// <summary>
    /// Work that a <see cref="ThreadWorker"/> runs.
    /// </summary>
    public interface IThreadable
    {
        void Run(ThreadWorker threadWorker);
    }

    public class ThreadFinishedEventArgs : EventArgs
    {
        public ThreadFinishedEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }

    /// <summary>
    /// Runs an <see cref="IThreadable"/> on a thread of the pool.
    /// </summary>
    public class ThreadWorker
    {
        private readonly string _name;
        private readonly IThreadable _work;
        /// <summary>
        /// volatile so that a write from Terminate's thread is seen by the pool thread that polls
        /// it.
        /// </summary>
        private volatile bool _isAbortRequested;

        public ThreadWorker(string name, IThreadable work)
        {
            _name = name;
            _work = work;
        }

        public event EventHandler<ThreadFinishedEventArgs> WorkerThreadFinishedEvent;

        public string Name
        {
            get { return _name; }
        }

        public bool IsAbortRequested
        {
            get { return _isAbortRequested; }
        }

        public void StartPooledThread()
        {
            // Returns at once. Each call queues another run, so two calls run the work twice,
            // possibly at the same time.
            ThreadPool.QueueUserWorkItem(state => Execute());
        }

        /// <summary>
        /// Asks the work to stop.
        /// </summary>
        public void Terminate()
        {
            _isAbortRequested = true;
        }

        private void Execute()
        {
            // error stays null when Run completes normally, and handlers read that null as
            // success.
            Exception error = null;
            try
            {
                _work.Run(this);
            }
            catch (Exception ex)
            {
                // Catching here keeps the exception from going unhandled on a pool thread and
                // hands it to the handlers instead.
                error = ex;
            }

            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes meanwhile. Handlers run on the pool thread.
            EventHandler<ThreadFinishedEventArgs> handler = WorkerThreadFinishedEvent;
            if (handler != null)
            {
                handler(this, new ThreadFinishedEventArgs(error));
            }
        }
    }
}
