using System;

namespace MILATIA.Parallel.Common
{
    using MILATIA.Parallel.Common.Interfaces;

    /// <summary>
    /// A container for a variable.
    /// </summary>
    /// <typeparam name="T">The type of value contained. Can be a value type or a reference type.</typeparam>
    public class Ref<T> : RefBase, IRef<T>
    {
        /// <summary>
        /// This is a field rather than the property so Atomics can pass "ref slot.value" to
        /// Interlocked, because a property cannot be passed by ref.
        /// </summary>
        internal T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Ref{T}"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Ref(T value)
        {
            this.value = value;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Ref{T}"/> class.
        /// </summary>
        public Ref()
        {
            // The value starts as null for reference types and as zero or the all-default struct
            // for value types.
            this.value = default(T);
        }

        /// <summary>
        /// Gets or sets the contained value.
        /// </summary>
        /// <value>
        /// The contained value.
        /// </value>
        public T Value
        {
            get { return value; }
            // These are plain reads and writes with no barrier or lock. Compare-and-swap on this
            // value goes through Atomics.Set.
            set { this.value = value; }
        }
    }

    /// <summary>
    /// Base class and factories for references to values.
    /// </summary>
    public abstract class RefBase
    {
        protected RefBase() { }

        #region Array

        /// <summary>
        /// A reference to an element of an array.
        /// </summary>
        /// <typeparam name="T">The type of the element.</typeparam>
        public class Array<T> : RefBase, IRef<T>
        {
            /// <summary>
            /// This holds the caller's array itself, not a copy, so writes through Value change
            /// that array.
            /// </summary>
            T[] array;
            int index;

            /// <summary>
            /// Initializes a new instance of the <see cref="RefBase.Array{T}"/> class.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="index">The index of the element.</param>
            public Array(T[] array, int index)
            {
                // The index is not checked here, only in RefBase.Create. A bad index fails later
                // at Value with IndexOutOfRangeException.
                this.array = array;
                this.index = index;
            }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            /// <value>
            /// The value.
            /// </value>
            /// <remarks>
            /// <note type="caution">
            /// This API is not guaranteed to produce code
            /// that is safe in the face of concurrency.
            /// </note>
            /// </remarks>
            public T Value
            {
                get { return array[index]; }
                set { array[index] = value; }
            }
        }
        #endregion Array

        #region Member

        /// <summary>
        /// A reference to a value reached through a getter and a setter.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        public class Member<T> : RefBase,  IRef<T>
        {
            /// <summary>
            /// Every Value access calls the delegate, so side effects and cost repeat on each read
            /// or write.
            /// </summary>
            Func<T> get;
            Action<T> set;

            /// <summary>
            /// Initializes a new instance of the <see cref="RefBase.Member{T}"/> class.
            /// </summary>
            /// <param name="get">The getter.</param>
            /// <param name="set">The setter.</param>
            public Member(Func<T> get, Action<T> set)
            {
                this.get = get;
                this.set = set;
            }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            public T Value
            {
                get { return get(); }
                set { set(value); }
            }
        }

        #endregion Member

        #region Factories

        #region Ref

        public static Ref<T> Create<T>()
        {
            return new Ref<T>();
        }

        public static Ref<T> Create<T>(T value)
        {
            return new Ref<T>(value);
        }

        #endregion Ref

        #region Array

        public static RefBase.Array<T> Create<T>(T[] array, int index)
        {
            // Valid indexes run from 0 to Length - 1. Example: for Length 3, 0 to 2 pass, while 3
            // and -1 throw. A null array throws NullReferenceException on Length.
            if (array.Length <= index || index < 0)
                throw new ArgumentOutOfRangeException("index", "The provided index was outside the bounds of the array.");

            return new RefBase.Array<T>(array, index);
        }

        #endregion Array

        #region Member

        public static Member<T> Create<T>(Func<T> get, Action<T> set)
        {
            // The Member constructor does not check for null delegates, so this factory is the
            // only check.
            if (get == null)
                throw new ArgumentNullException("get");
            if (set == null)
                throw new ArgumentNullException("set");

            return new Member<T>(get, set);
        }

        private static Func<T> Getter<TObject, T>(TObject obj, Func<TObject, T> get)
        {
            return () => get(obj);
        }

        private static Action<T> Setter<TObject, T>(TObject obj, Action<TObject, T> set)
        {
            return x => set(obj, x);
        }

        #endregion Member

        #endregion Factories
    }
}
