// Stands in for Android's main Looper: the app's one UI thread. Work posted to it (Device.BeginInvokeOnMainThread,
// await continuations, timers) runs there in order; the host waits until it, and the app's HTTP calls, are idle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.Host
{
    public static class MainLoop
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static int pending;
        static int httpInFlight;
        static int batch; // odd while the main thread runs a batch of work

        /// <summary>Exceptions nothing in the app caught on the main thread (on a phone, each is a crash).</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();
        public static Thread Thread { get; }
        public static bool IsMainThread => Thread.CurrentThread == Thread;
        /// <summary>Runs on the main thread each time its queue empties (the platform's layout pass).</summary>
        internal static Action Idle;

        static MainLoop()
        {
            // The host and tests block threads while they wait for the app; keep enough pool threads that the app's
            // async work (HTTP continuations) does not queue behind them for the pool's slow thread injection.
            ThreadPool.GetMinThreads(out var workers, out var io);
            ThreadPool.SetMinThreads(Math.Max(workers, 16), Math.Max(io, 16));
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(l =>
            {
                if (l.Name == "HttpHandlerDiagnosticListener")
                    l.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key.EndsWith("HttpRequestOut.Start")) Interlocked.Increment(ref httpInFlight);
                        else if (e.Key.EndsWith("HttpRequestOut.Stop"))
                        {
                            // The answer reaches the app after the main thread's current work, as on a phone, where the
                            // network is slower than one pass of the UI thread.
                            var b = Volatile.Read(ref batch);
                            if ((b & 1) == 1 && !IsMainThread) SpinWait.SpinUntil(() => Volatile.Read(ref batch) != b, 1000);
                            Interlocked.Decrement(ref httpInFlight);
                        }
                    }), (name, a, b) => true);
            }));
            Thread = new Thread(Run) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        /// <summary>Runs the action on the main thread and waits for it; its exception is thrown here.</summary>
        public static void Invoke(Action action)
        {
            if (IsMainThread) { action(); return; }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); } });
                done.Wait();
            }
            error?.Throw();
        }

        public static T Invoke<T>(Func<T> func)
        {
            T result = default;
            Invoke(() => { result = func(); });
            return result;
        }

        /// <summary>Waits until nothing is queued or running on the main thread and no HTTP request is open, for
        /// <paramref name="settleMs"/> in a row. False if that did not happen within <paramref name="timeoutMs"/>.</summary>
        public static bool WaitIdle(int settleMs = 200, int timeoutMs = 30000)
        {
            var clock = Stopwatch.StartNew();
            long idleSince = -1;
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                if (Volatile.Read(ref pending) == 0 && Volatile.Read(ref httpInFlight) <= 0)
                {
                    if (idleSince < 0) idleSince = clock.ElapsedMilliseconds;
                    if (clock.ElapsedMilliseconds - idleSince >= settleMs) return true;
                }
                else idleSince = -1;
                Thread.Sleep(10);
            }
            return false;
        }

        static void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref batch);
                Guard(action);
                if (queue.Count == 0 && Idle != null) Guard(Idle);
                Interlocked.Increment(ref batch);
                Interlocked.Decrement(ref pending);
            }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                lock (Crashes) Crashes.Add(e);
                Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
