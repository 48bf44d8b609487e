/*
 * Wraps an IDictionary so that most members take a lock from ThreadSafeCollectionBase before
 * touching the inner dictionary. Reads go through EnterReadLock/ExitReadLock and changes through
 * EnterWriteLock/ExitWriteLock. Each pair sits in try/finally, so the exit runs even when the
 * inner call throws. The base class holds one RWLock and one default sync object, shared by every
 * member of an instance. Enumeration holds the read lock from the first MoveNext until the loop
 * ends or the enumerator is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MILATIA.Parallel.Common;

namespace MILATIA.Parallel.ThreadSafe
{
    /// <summary>
    /// Derived members call the Enter and Exit methods in matched pairs around every access to
    /// their inner collection.
    /// </summary>
    public abstract class ThreadSafeCollectionBase
    {
        #region Fields

        // RWLock is a struct: it is used in place through this field, never through a copy.
        private RWLock locker;
        /// <summary>
        /// Both write methods fall back to this same object, so an enter and exit pair called
        /// without an argument passes matching sync objects to the lock.
        /// </summary>
        private readonly object lockerObject = new object();

        #endregion

        #region Protected Methods

        protected void EnterReadLock()
        {
            locker.EnterReadLock();
        }

        protected void EnterWriteLock(object sync = null)
        {
            locker.EnterWriteLock(sync ?? lockerObject);
        }

        protected void ExitReadLock()
        {
            locker.ExitReadLock();
        }

        protected void ExitWriteLock(object sync = null)
        {
            locker.ExitWriteLock(sync ?? lockerObject);
        }

        #endregion
    }

    public class ThreadSafeDictionary<TKey, TValue> : ThreadSafeCollectionBase, IDictionary<TKey, TValue>
    {
        private readonly IDictionary<TKey, TValue> innerDictionary = new Dictionary<TKey, TValue>();

        public ThreadSafeDictionary()
        {
        }

        /// <summary>
        /// The given instance itself becomes the inner store and is not copied, so AsDictionary
        /// returns it only when it is a Dictionary&lt;TKey, TValue&gt;.
        /// </summary>
        public ThreadSafeDictionary(IDictionary<TKey, TValue> dictionary)
        {
            innerDictionary = dictionary;
        }

        public int Count
        {
            get
            {
                try
                {
                    EnterReadLock();

                    return innerDictionary.Count;
                }
                finally
                {
                    ExitReadLock();
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                try
                {
                    EnterReadLock();

                    return innerDictionary.IsReadOnly;
                }
                finally
                {
                    ExitReadLock();
                }
            }
        }

        public ICollection<TKey> Keys
        {
            get
            {
                try
                {
                    EnterReadLock();

                    return innerDictionary.Keys;
                }
                finally
                {
                    ExitReadLock();
                }
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                try
                {
                    EnterReadLock();

                    return innerDictionary.Values;
                }
                finally
                {
                    ExitReadLock();
                }
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                try
                {
                    EnterReadLock();

                    // For the default Dictionary, a missing key throws KeyNotFoundException, so
                    // use TryGetValue when the key may be absent.
                    return innerDictionary[key];
                }
                finally
                {
                    ExitReadLock();
                }
            }

            // Setting adds a missing key or overwrites an existing one, whereas Add throws
            // ArgumentException on a duplicate key.
            set
            {
                try
                {
                    EnterWriteLock();

                    innerDictionary[key] = value;
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public void Add(TKey key, TValue value)
        {
            try
            {
                EnterWriteLock();

                innerDictionary.Add(key, value);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            try
            {
                EnterWriteLock();

                innerDictionary.Add(item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns null when the store passed to the constructor is not a Dictionary&lt;TKey,
        /// TValue&gt;; calls made on the returned object do not go through this class's locks.
        /// </summary>
        public Dictionary<TKey, TValue> AsDictionary()
        {
            return innerDictionary as Dictionary<TKey, TValue>;
        }

        public void Clear()
        {
            try
            {
                EnterWriteLock();

                innerDictionary.Clear();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            try
            {
                EnterReadLock();

                return innerDictionary.Contains(item);
            }
            finally
            {
                ExitReadLock();
            }
        }

        public bool ContainsKey(TKey key)
        {
            return innerDictionary.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            try
            {
                EnterWriteLock();

                innerDictionary.CopyTo(array, arrayIndex);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// A foreach over a variable of this class type binds to this public method and gets items
        /// typed as object. The finally block runs when the loop ends or the enumerator is
        /// disposed, and that releases the read lock.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            try
            {
                EnterReadLock();

                foreach (var item in innerDictionary)
                {
                    yield return item;
                }
            }
            finally
            {
                ExitReadLock();
            }
        }

        /// <summary>
        /// Reached through the IEnumerable&lt;KeyValuePair&lt;TKey, TValue&gt;&gt; interface, for
        /// example by LINQ. It holds the read lock for the whole iteration, as the non-generic
        /// enumerator does.
        /// </summary>
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            try
            {
                EnterReadLock();

                foreach (var item in innerDictionary)
                {
                    yield return item;
                }
            }
            finally
            {
                ExitReadLock();
            }
        }

        public bool Remove(TKey key)
        {
            try
            {
                EnterWriteLock();

                return innerDictionary.Remove(key);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            try
            {
                EnterWriteLock();

                return innerDictionary.Remove(item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// When the key already exists, the stored value is kept. Nothing is returned, so the
        /// caller cannot tell whether its value was stored.
        /// </summary>
        public void TryAdd(TKey key, TValue value)
        {
            if (ContainsKey(key))
            {
                return;
            }

            try
            {
                EnterWriteLock();

                if (ContainsKey(key))
                {
                    return;
                }

                innerDictionary.Add(key, value);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns whatever value ends up stored for the key. Example: key "a" holds 5 and the call
        /// passes 7, so it returns 5 and leaves the dictionary unchanged; with "a" absent, 7 is
        /// added and returned.
        /// </summary>
        public TValue TryAddAndGet(TKey key, TValue value)
        {
            TValue existing;
            if (TryGetValue(key, out existing))
            {
                return existing;
            }

            try
            {
                EnterWriteLock();

                // Checked again under the write lock, so a value that another thread added after
                // the first check is returned instead of being added a second time.
                if (ContainsKey(key))
                {
                    return innerDictionary[key];
                }

                innerDictionary.Add(key, value);

                return value;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            try
            {
                EnterReadLock();

                return innerDictionary.TryGetValue(key, out value);
            }
            finally
            {
                ExitReadLock();
            }
        }
    }
}
