// Stands in for the phone's main (UI) thread and its looper: one thread with a SynchronizationContext, so the
// app's async continuations come back to it. Not an Android API; the device runner drives it.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.Host
{
    public static class UiThread
    {
        static BlockingCollection<Action> _Queue;
        static Thread _Thread;
        static int _Operations, _Running;

        public static Thread Thread => _Thread;
        public static bool IsCurrent => Thread.CurrentThread == _Thread;
        /// <summary>The last exception that escaped a posted action or an async void method.</summary>
        public static Exception LastError { get; set; }

        public static void Start()
        {
            if (_Thread != null) return;
            _Operations = 0;
            _Running = 0;
            _Queue = new BlockingCollection<Action>();
            _Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _Thread.Start();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in _Queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { LastError = e; Console.Error.WriteLine("UI thread: " + e); }
                finally { Interlocked.Decrement(ref _Running); }
            }
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref _Running);
            _Queue.Add(action);
        }

        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public static T Invoke<T>(Func<T> func)
        {
            if (IsCurrent) return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = func(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Waits until the queue is empty and no async void method of the app is running.</summary>
        public static bool WaitIdle(int timeoutMs = 30000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            int quiet = 0;
            while (DateTime.UtcNow < end)
            {
                if (Volatile.Read(ref _Running) == 0 && Volatile.Read(ref _Operations) == 0) { if (++quiet >= 3) return true; }
                else quiet = 0;
                Thread.Sleep(10);
            }
            return false;
        }

        public static void Stop()
        {
            _Queue?.CompleteAdding();
            _Thread = null;
            _Operations = 0;
            _Running = 0;
        }

        class UiContext : SynchronizationContext
        {
            // The queue of the thread this context belongs to: once it is stopped, late continuations and
            // operations of the app's work are dropped, as those of a dead process are.
            readonly BlockingCollection<Action> _Owner = _Queue;
            bool Ended => _Owner != _Queue || _Owner.IsAddingCompleted;

            public override void Post(SendOrPostCallback d, object state)
            {
                if (Ended) return;
                try { UiThread.Post(() => d(state)); }
                catch (InvalidOperationException) { }
            }
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override void OperationStarted() { if (!Ended) Interlocked.Increment(ref _Operations); }
            public override void OperationCompleted() { if (!Ended) Interlocked.Decrement(ref _Operations); }
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
