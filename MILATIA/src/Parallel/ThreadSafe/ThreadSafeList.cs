using System;
using System.Collections;
using System.Collections.Generic;

namespace MILATIA.Parallel.ThreadSafe
{
    /// <summary>
    /// Class ThreadSafeList.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ThreadSafeList<T> : ThreadSafeCollectionBase, IList<T>
    {
        /// <summary>
        /// The base class's read/write lock guards every access to this list. AsList is the one
        /// exception.
        /// </summary>
        private readonly List<T> innerList = new List<T>();

        private object lockObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadSafeList{T}" /> class.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        public ThreadSafeList(int capacity)
        {
            // A negative capacity throws ArgumentOutOfRangeException from List.
            innerList = new List<T>(capacity);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadSafeList{T}" /> class.
        /// </summary>
        /// <param name="collection">
        /// The collection.
        /// </param>
        public ThreadSafeList(IEnumerable<T> collection)
        {
            // The list copies the source once, and later changes to the source do not show here.
            innerList = new List<T>(collection);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadSafeList{T}"/> class.
        /// </summary>
        public ThreadSafeList()
        {
            
        }

        /// <inheritdoc />
        /// <summary>
        ///     Returns the number of elements in the <see cref="List{T}" />.
        /// </summary>
        /// <returns>
        ///     The number of elements in the <see cref="List{T}" />.
        /// </returns>
        public int Count
        {
            // The count can be stale once the lock is released. Checking Count and then indexing
            // is not atomic across the two calls.
            get
            {
                try
                {
                    EnterReadLock();
                    return innerList.Count;
                }
                finally
                {
                    ExitReadLock();
                }
            }
        }

        #region IList<T> Members

        /// <summary>
        ///     For details, see: <see cref="M:List{T}.IsReadOnly" />.
        /// </summary>
        /// <returns>
        ///     Returns whether the underlying list is read-only.
        /// </returns>
        public bool IsReadOnly
        {
            get
            {
                try
                {
                    EnterReadLock();
                    // List<T> always reports false here.
                    return ((IList<T>)innerList).IsReadOnly;
                }
                finally
                {
                    ExitReadLock();
                }
            }
        }


        /// <summary>
        ///     For details, see: <see cref="M:List{T}.this" />.
        /// </summary>
        /// <param name="index">
        /// The index into the <see cref="List{T}"/> of the element to get or set.
        /// </param>
        /// <returns>
        ///     For details, see: <see cref="M:List{T}.this" />.
        /// </returns>
        public T this[int index]
        {
            get
            {
                try
                {
                    EnterReadLock();
                    // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException. The
                    // finally block still releases the read lock.
                    return innerList[index];
                }
                finally
                {
                    ExitReadLock();
                }
            }
            set
            {
                try
                {
                    EnterWriteLock();
                    innerList[index] = value;
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        ///     For details, see: <see cref="M:List{T}.Add(T)" />
        /// </summary>
        /// <param name="item">
        /// The object to be added to the end of the <see cref="List{T}"/>. The value can be null for reference types.
        /// </param>
        public void Add(T item)
        {
            try
            {
                EnterWriteLock();
                innerList.Add(item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.AddRange"/>
        /// </summary>
        /// <param name="collection">
        /// The collection whose elements should be added to the end of the <see cref="List{T}"/>. The collection itself cannot be null, but it can contain
        /// elements that are null, if type <paramref name="collection"/> is a reference type.
        /// </param>
        public void AddRange(IEnumerable<T> collection)
        {
            try
            {
                EnterWriteLock();
                // The whole range is added under one write lock, so locked readers see the list
                // either before or after the call. A null collection throws ArgumentNullException.
                innerList.AddRange(collection);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        ///     For details, see: <see cref="M:List{T}.AsList()"/>.
        /// </summary>
        /// <returns>
        /// Returns a <see cref="List{T}"/> of the items.
        /// </returns>
        /// <remarks>
        /// <note type="caution">
        /// This method returns the underlying list and is provided 
        /// in an effort to accommodate any other libraries that require a List(Of T).
        /// Using the the returned list is not synchronized and is NOT recommended.
        /// </note>
        /// </remarks>
        public List<T> AsList()
        {
            // This returns the live inner list, not a copy, without taking any lock. Reads and
            // writes through it bypass the lock entirely.
            return this.innerList;
        }

        /// <summary>
        ///     For details, see: <see cref="M:List{T}.Clear()" />
        /// </summary>
        public void Clear()
        {
            try
            {
                EnterWriteLock();
                innerList.Clear();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        ///     For details, see: <see cref="M:List{T}.Contains(T)" />
        /// </summary>
        /// <param name="item">
        /// The object to locate in the <see cref="List{T}" />. The value can be null for reference types.
        /// </param>
        public bool Contains(T item)
        {
            try
            {
                EnterReadLock();
                return innerList.Contains(item);
            }
            finally
            {
                ExitReadLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.CopyTo(T[],System.Int32)" />
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="Array" /> that is the destination of the 
        /// elements copied from <see cref="List{T}" />. The <see cref="Array" /> must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in <paramref name="array" /> at which copying begins.
        /// </param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            try
            {
                // The write lock keeps readers out as well as writers while copying.
                EnterWriteLock();
                innerList.CopyTo(array, arrayIndex);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.GetEnumerator"/>.
        /// </summary>
        /// <remarks>
        /// The read lock is held while the enumeration is in progress.
        /// </remarks>
        /// <returns>
        /// Returns a <see cref="IEnumerator{T}" /> object.
        /// </returns>
        /// <seealso cref="T:List{T}.Enumerator" />
        public IEnumerator<T> GetEnumerator()
        {
            // This is an iterator, so the read lock is taken on the first MoveNext, not here. It
            // is held until the loop ends or the enumerator is disposed. An abandoned enumerator
            // that is never disposed keeps the lock. A writing member called inside the loop asks
            // for the write lock while this read lock is still held.
            try
            {
                EnterReadLock();

                foreach (T entry in innerList)
                {
                    yield return entry;
                }
            }
            finally
            {
                ExitReadLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.System.Collections.IEnumerable.GetEnumerator"/>.
        /// </summary>
        /// <returns>
        /// Returns a <see cref="IEnumerator" /> object.
        /// </returns>
        /// <remarks>
        /// The read lock is held while the enumeration is in progress.
        /// </remarks>
        IEnumerator IEnumerable.GetEnumerator()
        {
            try
            {
                EnterReadLock();

                foreach (T entry in innerList)
                {
                    // For a value-type T, each element is boxed here.
                    yield return (object)entry;
                }
            }
            finally
            {
                ExitReadLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.IndexOf(T)"/>.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the <see cref="List{T}" />. The value can be null for reference types.
        /// </param>
        public int IndexOf(T item)
        {
            try
            {
                EnterReadLock();
                return innerList.IndexOf(item);
            }
            finally
            {
                ExitReadLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.Insert(System.Int32,T)"/>.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which <paramref name="item"/> should be inserted.
        /// </param>
        /// <param name="item">
        /// The object to insert. The value can be null for reference types.
        /// </param>
        public void Insert(int index, T item)
        {
            try
            {
                EnterWriteLock();
                // An index equal to Count appends the item, and a larger index throws
                // ArgumentOutOfRangeException.
                innerList.Insert(index, item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.Remove(T)" />.
        /// </summary>
        /// <param name="item">
        /// The object to remove from the <see cref="List{T}" />. The value can be null for reference types.
        /// </param>
        public bool Remove(T item)
        {
            try
            {
                EnterWriteLock();
                // Only the first matching item is removed. If none matches, the list is unchanged
                // and false is returned.
                return innerList.Remove(item);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// For details, see: <see cref="M:List{T}.RemoveAt(System.Int32)"/>.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the item to remove.
        /// </param>
        public void RemoveAt(int index)
        {
            try
            {
                EnterWriteLock();
                // Items after index shift down one place, so their indexes drop by one.
                innerList.RemoveAt(index);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion
    }
}
