/*
 * Stress and behaviour tests for the thread-safe collections, the reader-writer lock and the
 * versioned atomics. Each concurrent test hands a per-thread body to OnThreads and then checks
 * totals. Those totals come out exact only if no update was lost or applied twice.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MILATIA.Parallel.Common;
using MILATIA.Parallel.ThreadSafe;
using Xunit;

namespace MILATIA.Tests
{
    public class ParallelTests
    {
        /// <summary>
        /// Starts one LongRunning task per thread index and blocks until all have ended. An Assert
        /// that fails inside a body surfaces through WaitAll as an AggregateException, so it still
        /// fails the test.
        /// </summary>
        static void OnThreads(int count, Action<int> body) =>
            Task.WaitAll(Enumerable.Range(0, count).Select(t => Task.Factory.StartNew(() => body(t), TaskCreationOptions.LongRunning)).ToArray());

        [Fact]
        public void ThreadSafeListKeepsConcurrentAddsAndRemoves()
        {
            var list = new ThreadSafeList<int>(Enumerable.Range(0, 4000));
            var removed = 0;
            OnThreads(4, t =>
            {
                for (var i = 0; i < 2000; i++)
                {
                    // Threads 0 and 1 remove 0..1999 and 2000..3999, so every original item is
                    // removed exactly once. Threads 2 and 3 add -1..-2000 and -2001..-4000.
                    if (t < 2) { if (list.Remove(t * 2000 + i)) Interlocked.Increment(ref removed); }
                    else list.Add(-1 - (t - 2) * 2000 - i);
                }
            });
            Assert.Equal(4000, removed);
            // Only the added negatives remain: Range(-4000, 4000) runs from -4000 through -1.
            Assert.Equal(Enumerable.Range(-4000, 4000), list.OrderBy(x => x));
        }

        [Fact]
        public void AWriterWaitsForAnOpenReader()
        {
            var list = new ThreadSafeList<int>(new[] { 1, 2 });
            Task add;
            using (var reader = list.GetEnumerator())
            {
                Assert.True(reader.MoveNext());
                add = Task.Run(() => list.Add(3));
                // While the enumerator is open, the Add must stay blocked; 300 ms without
                // completion is taken as proof.
                Assert.False(add.Wait(300));
                Assert.True(reader.MoveNext());
            }
            // Disposing the enumerator lets the waiting Add through.
            Assert.True(add.Wait(5000));
            Assert.Equal(3, list.Count);
        }

        [Fact]
        public void ThreadSafeHashSetAndDictionaryUnderConcurrentUse()
        {
            var set = new ThreadSafeHashSet<int>();
            var dictionary = new ThreadSafeDictionary<int, int>();
            var added = 0;
            OnThreads(4, t =>
            {
                for (var i = 0; i < 1000; i++)
                {
                    if (set.Add(i)) Interlocked.Increment(ref added);
                    // Each thread runs i upward, so key i % 7 is first added when i equals the
                    // key, and the stored value therefore equals the key. For example, at i = 9
                    // the call returns 2, which was stored at i = 2.
                    Assert.Equal(i % 7, dictionary.TryAddAndGet(i % 7, i));
                    // Adds keys 100 to 103, one per thread, giving 7 + 4 = 11 entries.
                    dictionary.TryAdd(100 + t, t);
                }
            });
            Assert.Equal(1000, added);
            Assert.Equal(1000, set.Count);
            Assert.Equal(11, dictionary.Count);
        }

        [Fact]
        public void RWLockExcludesWritersFromReadersAndRecursion()
        {
            var rwLock = new RWLock();
            var sync = new object();
            rwLock.EnterReadLock();
            Assert.False(rwLock.TryEnterWriteLock(sync));
            rwLock.ExitReadLock();
            Assert.True(rwLock.TryEnterWriteLock(sync));
            Assert.False(rwLock.TryEnterReadLock());
            // Entering the write lock again while holding it throws instead of blocking.
            Assert.Throws<LockRecursionException>(() => rwLock.EnterWriteLock(sync));
            rwLock.ExitWriteLock(sync);
            Assert.True(rwLock.TryEnterReadLock());
        }

        [Fact]
        public void StoreConditionalCountsUnderConcurrentUseAndLeavesTheVersionEven()
        {
            string text = "a";
            int textVersion = 0;
            Atomics.LoadLinked(ref text, ref textVersion, out var stale);
            // A successful store raises the version by two, here from 0 to 2.
            Assert.True(Atomics.StoreConditional(ref text, "b", "a", ref textVersion, stale));
            Assert.Equal(2, textVersion);
            // stale was read before the first store and the version has moved since, so this store
            // fails and text keeps "b".
            Assert.False(Atomics.StoreConditional(ref text, "c", "b", ref textVersion, stale));
            Assert.Equal("b", Atomics.Read(ref text, ref textVersion));

            // Load-linked/store-conditional retry loop: it rereads value and version until a store
            // based on them succeeds.
            void Increment(ref int location, ref int version)
            {
                int readVersion, seen;
                do seen = Atomics.LoadLinked(ref location, ref version, out readVersion);
                while (!Atomics.StoreConditional(ref location, seen + 1, seen, ref version, readVersion));
            }
            int counter = 0, counterVersion = 0;
            Increment(ref counter, ref counterVersion);
            Assert.Equal(2, counterVersion);
            OnThreads(4, t =>
            {
                for (var i = 0; i < 1000; i++)
                    Increment(ref counter, ref counterVersion);
            });
            // One increment before the threads plus 4 × 1000 gives 4001; at two version steps
            // each, the version ends at 8002.
            Assert.Equal(4001, counter);
            Assert.Equal(8002, counterVersion);
        }

        [Fact]
        public void RefOfImmutableCountsUnderConcurrentSets()
        {
            var slot = RefBase.Create<Immutable<int>>(0);
            OnThreads(4, t =>
            {
                for (var i = 0; i < 500; i++)
                {
                    Immutable<int> seen;
                    // Compare-and-set retry: Set succeeds only while the slot still holds seen, so
                    // 4 × 500 increments yield exactly 2000.
                    do seen = slot.Value;
                    while (!Atomics.Set(slot, seen.Value + 1, seen));
                }
            });
            Assert.True(slot.Value.Equals(2000));
            Assert.True(slot.Value.Equals(new Immutable<int>(2000)));
            // Creating a slot with 3 for a three-element array is rejected as out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => RefBase.Create(new int[3], 3));
        }
    }
}
