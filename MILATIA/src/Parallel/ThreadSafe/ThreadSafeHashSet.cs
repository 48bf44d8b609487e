using System.Collections.Generic;

namespace MILATIA.Parallel.ThreadSafe
{
    /// <summary>
    /// A hash set whose members are guarded by a lock.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class ThreadSafeHashSet<T> : ThreadSafeCollectionBase
    {
        #region Fields

        /// <summary>
        /// Every member below, reads included, touches this set only between EnterWriteLock and
        /// ExitWriteLock. So all callers are serialized, and none runs alongside another.
        /// </summary>
        private readonly HashSet<T> hashSet = new HashSet<T>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadSafeHashSet{T}" /> class.
        /// </summary>
        public ThreadSafeHashSet() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadSafeHashSet{T}" /> class.
        /// </summary>
        /// <param name="collection">
        /// The collection.
        /// </param>
        public ThreadSafeHashSet(IEnumerable<T> collection)
        {
            // The set is built from a copy of the sequence: duplicates collapse to one member, and
            // later changes to the source do not show here. A null sequence makes the HashSet
            // constructor throw ArgumentNullException.
            hashSet = new HashSet<T>(collection);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            // The count is only a snapshot. Another thread may add or remove items as soon as the
            // lock is released, so a later call cannot rely on it.
            get
            {
                try
                {
                    EnterWriteLock();
                    return hashSet.Count;
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if the item was added; otherwise, <c>false</c>.</returns>
        public bool Add(T item)
        {
            try
            {
                EnterWriteLock();
                // A duplicate leaves the set unchanged and returns false, so callers can use the
                // result as an atomic test-and-add.
                return hashSet.Add(item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            try
            {
                EnterWriteLock();
                hashSet.Clear();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Contains Item.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        public bool Contains(T item)
        {
            try
            {
                EnterWriteLock();
                return hashSet.Contains(item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if the item was removed; otherwise, <c>false</c>.</returns>
        public bool Remove(T item)
        {
            try
            {
                EnterWriteLock();
                return hashSet.Remove(item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            try
            {
                EnterWriteLock();
                // If the array is too small, HashSet throws. The finally block still releases the
                // lock.
                hashSet.CopyTo(array, arrayIndex);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        /// <param name="count">The count.</param>
        public void CopyTo(T[] array, int arrayIndex, int count)
        {
            try
            {
                EnterWriteLock();
                // At most count elements are copied, from the set's own enumeration order, which
                // is not insertion order.
                hashSet.CopyTo(array, arrayIndex,count);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        public void CopyTo(T[] array)
        {
            try
            {
                EnterWriteLock();
                hashSet.CopyTo(array);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion Methods
    }
}
