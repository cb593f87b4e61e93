/*
 * Gives each thread its own lazily created Random, seeded from the tick count and the thread id so
 * that threads get different sequences.
 */
using System;
using System.Threading;

namespace Lanretor.Util
{
    public static class ThreadSafeRandom
    {
        [ThreadStatic]
        private static Random Local;

        public static Random ThisThreadsRandom
        {
            get { return Local ?? (Local = new Random(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId)); }
        }
    }
}
