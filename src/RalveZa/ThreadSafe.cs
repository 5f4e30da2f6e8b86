/*
 * Gives each thread its own lazily created Random, so no instance is shared across threads.
 */
using System;
using System.Threading;

namespace RalveZa
{
    public static class ThreadSafe
    {
        [ThreadStatic]  static Random _Random;
        public static Random Random
        {
            get
            {
              // For example, tick 1000 on thread 5 seeds 31005, and thread 6 seeds 31006.
              return _Random ?? (_Random = new Random(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId));
            }
        }
    }
}
