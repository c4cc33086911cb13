using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Utility
{
    /// <summary>
    /// Raises Tick at a fixed rate. All clocks tick on one shared background thread, one handler at
    /// a time, so handlers of different clocks never run at once.
    /// </summary>
    public class Clock
    {
        private static readonly List<Clock> clocks = new List<Clock>();
        private static readonly Stopwatch watch = Stopwatch.StartNew();
        private static Thread thread;

        public event Action Tick;

        /// <summary>
        /// Milliseconds of clock time since the clock started; it advances by DeltaTimeMili each tick.
        /// </summary>
        public long Time { get; private set; }
        /// <summary>
        /// Length of one tick in milliseconds.
        /// </summary>
        public long DeltaTimeMili { get; private set; }
        public long DeltaTime => DeltaTimeMili;
        public bool paused;

        private readonly long maxCatchUp;
        private long nextTick;

        /// <summary>
        /// When the shared thread falls more than maxCatchUp milliseconds behind, the missed ticks
        /// are skipped instead of run in a burst.
        /// </summary>
        public Clock(float ticksPerSecond, bool newPaused, long newMaxCatchUp)
        {
            DeltaTimeMili = (long)(1000 / ticksPerSecond);
            paused = newPaused;
            maxCatchUp = newMaxCatchUp;
            lock (clocks)
            {
                nextTick = watch.ElapsedMilliseconds + DeltaTimeMili;
                clocks.Add(this);
                if (thread == null)
                {
                    thread = new Thread(Run) { IsBackground = true, Name = "Clock" };
                    thread.Start();
                }
            }
        }

        private static void Run()
        {
            while (true)
            {
                lock (clocks)
                {
                    foreach (Clock clock in clocks.ToArray())
                    {
                        clock.Update(watch.ElapsedMilliseconds);
                    }
                }
                Thread.Sleep(1);
            }
        }

        private void Update(long now)
        {
            if (now - nextTick > maxCatchUp)
            {
                nextTick = now;
            }
            while (now >= nextTick)
            {
                nextTick += DeltaTimeMili;
                if (!paused)
                {
                    Time += DeltaTimeMili;
                    Tick?.Invoke();
                }
            }
        }
    }
}
