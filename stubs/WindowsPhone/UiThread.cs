// Stand-in for the phone's UI thread: the work that WebClient posts back runs on the app's own thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows
{
    internal sealed class UiThread : SynchronizationContext
    {
        internal static readonly UiThread Instance = new UiThread();
        private readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
        private int outstanding;

        public override void Post(SendOrPostCallback d, object state)
        {
            this.queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // WebClient's downloads start and complete an operation on the context that they began on.
        public override void OperationStarted()
        {
            Interlocked.Increment(ref this.outstanding);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref this.outstanding);
        }

        /// <summary>Runs posted work until nothing is queued and no operation is outstanding; false on the time-out.</summary>
        internal bool RunPending(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            KeyValuePair<SendOrPostCallback, object> item;
            while (true)
            {
                if (this.queue.TryTake(out item))
                {
                    Run(item);
                    continue;
                }
                if (Volatile.Read(ref this.outstanding) == 0)
                {
                    return true;
                }
                if (DateTime.UtcNow >= end)
                {
                    return false;
                }
                if (this.queue.TryTake(out item, 50))
                {
                    Run(item);
                }
            }
        }

        internal static void Run(KeyValuePair<SendOrPostCallback, object> item)
        {
            try
            {
                item.Key(item.Value);
            }
            catch (Exception exception)
            {
                Application.Current.RaiseUnhandledException(exception);
            }
        }
    }
}
