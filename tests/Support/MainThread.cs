using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Mobile.Tests.Support
{
    /// <summary>
    /// The phone's main thread for a test that drives pages: what the app and the test await comes
    /// back to this one thread, as on the phone, so the test never reads a page while the app is
    /// still changing it.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new();

        public override void Post(SendOrPostCallback d, object state)
        {
            if (!_queue.IsAddingCompleted)
                _queue.Add((d, state));
        }

        /// <summary>
        /// Runs the test on the main thread until it ends; an exception that the app's code throws
        /// there (an async void handler's) fails the test.
        /// </summary>
        public static void Run(Func<Task> test)
        {
            var previous = Current;
            var thread = new MainThread();
            SetSynchronizationContext(thread);
            try
            {
                var task = test();
                task.ContinueWith(_ => thread._queue.CompleteAdding(), TaskScheduler.Default);
                foreach (var (callback, state) in thread._queue.GetConsumingEnumerable())
                    callback(state);
                task.GetAwaiter().GetResult();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
