/*
 * Provides version-counter reads and writes plus compare-and-swap helpers for lock-free code. An
 * even version means no write is in progress and an odd one means a writer holds it. Writers move
 * the version from even to odd before storing and from odd to the next even value after. Readers
 * copy the value and retry until the version they saw before and after is the same even number.
 * LoadLinked and StoreConditional pair up so that a store succeeds only if no write touched the
 * version since the load, while Set and SetFailed wrap Interlocked.CompareExchange and spin
 * through Wait after a lost race.
 */
using System;
using System.Threading;

namespace MILATIA.Parallel.Common
{
    public static class Atomics
    {
        #region Methods

        /// <summary>
        /// Spins without sleeping until no writer is active, then returns the even version it saw.
        /// This is the start stamp that Read compares with EndRead.
        /// </summary>
        public static int BeginRead(ref int version)
        {
            int num;

            do
            {
                num = Thread.VolatileRead(ref version);
            }
            while ((num & 1) != 0);

            return num;
        }

        public static long BeginRead(ref long version)
        {
            long num;

            do
            {
                num = Thread.VolatileRead(ref version);
            }
            while ((num & 1L) != 0L);

            return num;
        }

        /// <summary>
        /// Callers must keep writers apart, since reading version and storing the new one are
        /// separate steps. From 4 this gives 5, and EndWrite then gives 6.
        /// </summary>
        public static void BeginWrite(ref int version)
        {
            Thread.VolatileWrite(ref version, version | 1);
        }

        /// <summary>
        /// The long counter adds one instead of setting the low bit. Starting from an even 4 it
        /// becomes 5, and EndWrite makes it 6, the same steps as the int form.
        /// </summary>
        public static void BeginWrite(ref long version)
        {
            Thread.VolatileWrite(ref version, version + 1L);
        }

        public static int EndRead(ref int version)
        {
            return Thread.VolatileRead(ref version);
        }

        public static long EndRead(ref long version)
        {
            return Thread.VolatileRead(ref version);
        }

        public static void EndWrite(ref int version)
        {
            Thread.VolatileWrite(ref version, version + 1);
        }

        public static void EndWrite(ref long version)
        {
            Thread.VolatileWrite(ref version, version + 1L);
        }

        /// <summary>
        /// Returns the value together with the even version it was read under. Pass that version as
        /// readVersion to StoreConditional.
        /// </summary>
        public static T LoadLinked<T>(ref T location, ref int version, out int readVersion)
        {
            return Read<T>(ref location, ref version, out readVersion);
        }

        public static int LoadLinked(ref int location, ref int version, out int readVersion)
        {
            return Read<int>(ref location, ref version, out readVersion);
        }

        public static T Read<T>(ref T location, ref int version)
        {
            int readVersion = 0;

            return Read<T>(ref location, ref version, out readVersion);
        }

        /// <summary>
        /// For example, if the version is 4 both before and after the copy, the value is returned
        /// with readVersion 4. If a writer ran in between, the version is 5 or 6 at EndRead and the
        /// copy is taken again.
        /// </summary>
        public static T Read<T>(ref T location, ref int version, out int readVersion)
        {
            T result;
            int num;

            do
            {
                num = BeginRead(ref version);

                result = location;
            }
            while (num != EndRead(ref version));

            readVersion = num;
            return result;
        }

        public static T Read<T>(ref T location, ref long version)
        {
            T result;
            long num;

            do
            {
                num = BeginRead(ref version);

                result = location;
            }
            while (num != Thread.VolatileRead(ref version));
            return result;
        }

        public static T Read<T>(ref T location, ref long version, out long readVersion)
        {
            T result;
            long num;

            do
            {
                num = BeginRead(ref version);

                result = location;
            }
            while (num != EndRead(ref version));

            readVersion = num;
            return result;
        }

        /// <summary>
        /// Returns true when the swap happened. On a lost race it spins in Wait and returns false
        /// without retrying. For reference types the comparand is matched by reference.
        /// </summary>
        public static bool Set(ref long slot, long value, long comparand)
        {
            return (comparand == Interlocked.CompareExchange(ref slot, value, comparand) || Wait());
        }

        public static bool Set<T>(ref T slot, T value, T comparand) where T : class
        {
            return (comparand == Interlocked.CompareExchange(ref slot, value, comparand) || Wait());
        }

        /// <summary>
        /// Uses the slot's current content as the comparand, so the call fails only if another
        /// thread changes the slot between that read and the swap.
        /// </summary>
        public static bool Set<T>(ref T slot, T value) where T : class
        {
            return Set<T>(ref slot, value, slot);
        }

        public static bool Set<T>(Ref<T> slot, T value, T comparand) where T : class
        {
            if (slot == null)
                throw new ArgumentNullException("slot");

            return Set(ref slot.value, value, comparand);
        }

        public static bool Set<T>(Ref<T> slot, T value) where T : class
        {
            if (slot == null)
                throw new ArgumentNullException("slot");

            return Set(slot, value, slot.Value);
        }

        /// <summary>
        /// This is the inverse of Set: true means the swap did not happen, after a spin in Wait.
        /// Retry loops can therefore be written as while (SetFailed(...)).
        /// </summary>
        public static bool SetFailed<T>(ref T slot, T value, T comparand) where T : class
        {
            return (comparand != Interlocked.CompareExchange(ref slot, value, comparand) && !Wait());
        }

        public static bool SetFailed<T>(ref T slot, T value) where T : class
        {
            return SetFailed<T>(ref slot, value, slot);
        }

        public static bool SetFailed(ref int slot, int value, int comparand)
        {
            return (comparand != Interlocked.CompareExchange(ref slot, value, comparand) && !Wait());
        }

        public static bool SetFailed(ref int slot, int value)
        {
            return SetFailed(ref slot, value, slot);
        }

        public static bool SetFailed<T>(Ref<T> slot, T value, T comparand) where T : class
        {
            if (slot == null)
                throw new ArgumentNullException("slot");

            return SetFailed<T>(ref slot.value, value, comparand);
        }

        public static bool SetFailed<T>(Ref<T> slot, T value) where T : class
        {
            if (slot == null)
                throw new ArgumentNullException("slot");

            return SetFailed<T>(slot, value, slot.Value);
        }

        /// <summary>
        /// First waits out any writer and moves the version from even to odd by compare-and-swap,
        /// giving up at once if an even version no longer equals readVersion. With the version
        /// held, it swaps location only if it still holds original. A failed swap decrements the
        /// version back so that other readers are not disturbed, and a success increments it to the
        /// next even value. For readVersion 6 the version is held as 7, then becomes 8 on success
        /// or 6 on failure.
        /// </summary>
        public static bool StoreConditional<T>(ref T location, T value, T original, ref int version, int readVersion)
            where T : class
        {
            int num;
            bool flag;

            do
            {
                num = version;

                if ((num & 1) == 0 && readVersion != num)
                    return false;
            }
            while ((num & 1) != 0 || num != Interlocked.CompareExchange(ref version, num | 1, num));

            flag = ((num == readVersion) && (original == Interlocked.CompareExchange(ref location, value, original)));

            if (!flag)
            {
                Interlocked.Decrement(ref version);
                return flag;
            }

            Interlocked.Increment(ref version);
            return flag;
        }

        /// <summary>
        /// Follows the same steps as the reference overload, but compares ints by value.
        /// </summary>
        public static bool StoreConditional(ref int location, int value, int original, ref int version, int readVersion)
        {
            int num;
            bool flag;

            do
            {
                num = version;

                if ((num & 1) == 0 && readVersion != num)
                    return false;
            }
            while ((num & 1) != 0 || num != Interlocked.CompareExchange(ref version, num | 1, num));

            flag = ((num == readVersion) && (original == Interlocked.CompareExchange(ref location, value, original)));

            if (!flag)
            {
                Interlocked.Decrement(ref version);
                return flag;
            }

            Interlocked.Increment(ref version);
            return flag;
        }

        /// <summary>
        /// While the version is odd, Read throws away whatever it copied. A large struct T torn by
        /// this assignment is therefore never returned.
        /// </summary>
        public static void Write<T>(ref T location, ref T value, ref int version)
        {
            BeginWrite(ref version);
            location = value;
            EndWrite(ref version);
        }

        public static void Write<T>(ref T location, ref T value, ref int version, int mask)
        {
            BeginWrite(ref version);
            location = value;
            EndWrite(ref version);
        }

        /// <summary>
        /// The lock keeps writers apart, as BeginWrite requires. Readers never take it.
        /// </summary>
        public static void Write<T>(ref T location, ref T value, ref int version, Object writeLock)
        {
            lock (writeLock)
            {
                Write(ref location, ref value, ref version);
            }
        }

        public static void Write<T>(ref T location, ref T value, ref long version)
        {
            BeginWrite(ref version);
            location = value;
            EndWrite(ref version);
        }

        public static void Write<T>(ref T location, ref T value, ref long version, int mask)
        {
            BeginWrite(ref version);
            location = value;
            EndWrite(ref version);
        }

        public static void Write<T>(ref T location, ref T value, ref long version, Object writeLock)
        {
            lock (writeLock)
            {
                Write(ref location, ref value, ref version);
            }
        }

        /// <summary>
        /// Always returns false, so it can end the || and &amp;&amp; chains in Set and SetFailed
        /// without changing their result. It only adds a delay of 20000 spin iterations.
        /// </summary>
        internal static bool Wait()
        {
            Thread.SpinWait(20000);
            return false;
        }

        #endregion Methods
    }
}
