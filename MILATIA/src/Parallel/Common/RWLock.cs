/*
 * Implements a reader-writer spin lock packed into one int: the sign bit marks a writer and the
 * low bits count readers. Writers are also kept apart by a Monitor on a caller-supplied object,
 * which must be the same object for enter and exit. Being a struct, it must be used in place,
 * since calling methods on a copy changes only the copy.
 */
using System.Threading;

namespace MILATIA.Parallel.Common
{
    public struct RWLock
    {
        private const int WRITEFLAG = -2147483648;

        private int flags;

        public void EnterReadLock()
        {
            while (!TryEnterReadLock())
                Thread.Sleep(0);
        }

        public void ExitReadLock()
        {
            Interlocked.Decrement(ref flags);
        }

        public bool TryEnterReadLock()
        {
            if (Thread.VolatileRead(ref flags) < 0)
                return false;

            if (Interlocked.Increment(ref flags) < 0)
            {
                Interlocked.Decrement(ref flags);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the writer bit over any current readers, then waits for them to leave. With 3
        /// readers, flags go from 3 to int.MinValue + 3 and the wait ends at int.MinValue.
        /// Monitor.Enter is reentrant, so a nested call by the writer reaches the negative check
        /// and throws.
        /// </summary>
        public void EnterWriteLock(object sync)
        {
            Monitor.Enter(sync);
            int num;

            do
            {
                num = flags;

                if (num < 0)
                {
                    Monitor.Exit(sync);
                    throw new LockRecursionException();
                }
            }
            while (Atomics.SetFailed(ref flags, (num | -2147483648), num));

            while (Thread.VolatileRead(ref flags) != -2147483648)
                Thread.Sleep(0);
        }

        /// <summary>
        /// Succeeds only when no readers are present, because the swap expects flags to be exactly
        /// 0.
        /// </summary>
        public bool TryEnterWriteLock(object sync)
        {
            if (!Monitor.TryEnter(sync))
                return false;

            if (flags < 0)
            {
                Monitor.Exit(sync);
                throw new LockRecursionException();
            }
            else if (Atomics.SetFailed(ref flags, (-2147483648), 0))
            {
                Monitor.Exit(sync);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears only the sign bit, keeping any reader counts added in the meantime, then releases
        /// the monitor.
        /// </summary>
        public void ExitWriteLock(object sync)
        {
            int num;

            do
            {
                num = flags;
            }
            while (Atomics.SetFailed(ref flags, (num & 2147483647), num));

            Monitor.Exit(sync);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public void Check(int readers, bool writeLock)
        {
        }
    }
}
