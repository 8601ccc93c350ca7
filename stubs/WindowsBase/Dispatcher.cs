// Stand-in for WPF's Dispatcher (WindowsBase) off Windows: Mono's InvokeAsync throws
// NotImplementedException. Only the members the library and its caller use, under WPF's names.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// One queue of work per thread, run in order by that thread's <see cref="Run"/>.
    /// </summary>
    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher _current;

        private readonly Queue<Action> _queue = new Queue<Action>();
        private bool _shutdownRequested;

        public static Dispatcher CurrentDispatcher
        {
            get { return _current ?? (_current = new Dispatcher()); }
        }

        /// <summary>
        /// Queues the action from any thread; it runs on the dispatcher's own thread.
        /// </summary>
        public void InvokeAsync(Action callback)
        {
            lock (_queue)
            {
                _queue.Enqueue(callback);
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>
        /// Runs the current thread's queue in order until <see cref="InvokeShutdown"/>; unlike WPF,
        /// a later Run starts the queue again.
        /// </summary>
        public static void Run()
        {
            CurrentDispatcher.RunQueue();
        }

        public void InvokeShutdown()
        {
            lock (_queue)
            {
                _shutdownRequested = true;
                Monitor.PulseAll(_queue);
            }
        }

        private void RunQueue()
        {
            while (true)
            {
                Action next;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_shutdownRequested)
                    {
                        Monitor.Wait(_queue);
                    }

                    if (_shutdownRequested)
                    {
                        _shutdownRequested = false;
                        return;
                    }

                    next = _queue.Dequeue();
                }

                next();
            }
        }
    }
}
