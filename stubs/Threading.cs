// Stand-in for WPF's System.Windows.Threading, which does not run on these
// machines: a Dispatcher that runs what it is handed on the caller's thread,
// and a DispatcherTimer that ticks on a thread-pool timer.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        public static Dispatcher FromThread(Thread thread)
        {
            return thread == null ? null : new Dispatcher();
        }

        public object Invoke(Delegate method, params object[] args)
        {
            return method.DynamicInvoke(args);
        }
    }

    public class DispatcherTimer
    {
        // running timers stay reachable until stopped, as a dispatcher keeps them
        static readonly HashSet<DispatcherTimer> running = new HashSet<DispatcherTimer>();
        Timer timer;

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            lock (running) running.Add(this);
            timer = new Timer(state => Tick?.Invoke(this, EventArgs.Empty), null, Interval, Interval);
        }

        public void Stop()
        {
            lock (running) running.Remove(this);
            timer?.Dispose();
        }
    }
}
