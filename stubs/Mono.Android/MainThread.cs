// Stand-in for Mono.Android: Android's main (UI) thread and its looper, as one dedicated thread running posted work in order.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>The main thread's loop. Activity lifecycle calls and Xamarin.Forms' main-thread work run here.</summary>
    public sealed class MainThreadContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<Exception> errors = new List<Exception>();
        readonly Thread thread;
        int busy;

        internal MainThreadContext()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>True when nothing is queued or running on the loop.</summary>
        public bool IsIdle { get { lock (queue) return queue.Count == 0 && busy == 0; } }

        /// <summary>Exceptions that escaped work run on the loop (on Android they would end the app).</summary>
        public IReadOnlyList<Exception> Errors { get { lock (errors) return errors.ToArray(); } }

        public event Action<Exception> UnhandledException;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue) { queue.Enqueue((d, state)); Monitor.Pulse(queue); }
        }

        /// <summary>Runs on the loop and waits; an exception is passed back to the caller.</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback d, object state) item;
                lock (queue)
                {
                    while (queue.Count == 0) Monitor.Wait(queue);
                    item = queue.Dequeue();
                    busy = 1;
                }
                try { item.d(item.state); }
                catch (Exception e)
                {
                    lock (errors) errors.Add(e);
                    var handler = UnhandledException;
                    if (handler != null) handler(e); else Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
                }
                finally { lock (queue) busy = 0; }
            }
        }
    }
}
