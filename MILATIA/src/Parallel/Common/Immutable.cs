using System;
using System.Collections.Generic;

namespace MILATIA.Parallel.Common
{
    using MILATIA.Parallel.Common.Interfaces;

    /// <summary>
    /// Provides a container for an <see cref="Immutable{T}"/> object.
    /// </summary>
    public sealed class Immutable<T> : IValue<T>, IEquatable<T>, IEquatable<Immutable<T>>
    {
        /// <summary>
        /// The field is assigned only in the constructor. The holder cannot be repointed, but the
        /// inside of a mutable T can still change.
        /// </summary>
        readonly T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Immutable{T}"/> class.
        /// </summary>
        /// <param name="value">
        /// A default value for the immutable object.
        /// </param>
        /// <remarks>
        /// <note type="caution">
        /// If the T is a reference type, it is important to understand it must be immutable. Otherwise, the point of this class
        /// would be meaningless. Just because the <see cref="Immutable{T}.Value"/> property itself can not be changed, it can not
        /// contain references that can be changed.
        /// </note>
        /// </remarks>
        public Immutable(T value)
        {
            this.value = value;
        }

        Immutable() { }

        /// <summary>
        /// Gets the object held immutably.
        /// </summary>
        /// <value>
        /// The object held immutably.
        /// </value>
        /// <remarks>
        /// <note type="caution">
        /// If the T is a reference type, it is important to understand it must be immutable. Otherwise, the point of this class
        /// would be meaningless. Just because the <see cref="Immutable{T}.Value"/> property itself can not be changed, it can not
        /// contain references that can be changed.
        /// </note>
        /// </remarks>
        public T Value
        {
            get { return value; }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="T"/> to <see cref="Immutable{T}"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        /// <remarks>
        /// <note type="caution">
        /// If the T is a reference type, it is important to understand it must be immutable. Otherwise, the point of this class
        /// would be meaningless. Just because the <see cref="Immutable{T}.Value"/> property itself can not be changed, it can not
        /// contain references that can be changed.
        /// </note>
        /// </remarks>
        public static implicit operator Immutable<T>(T value)
        {
            // Each conversion creates a new holder. A null T gives a holder whose Value is null,
            // not a null holder.
            return new Immutable<T>(value);
        }

        /// <summary>
        /// Determines whether the specified <see cref="T"/> is equal to this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="T"/> to compare with this instance.
        /// </param>
        /// <returns>
        ///   <see langword="true"/> if the specified <see cref="T"/> is equal to this instance; otherwise, <see langword="false"/>.
        /// </returns>
        public bool Equals(T other)
        {
            // This uses T's own equality through EqualityComparer<T>.Default. Two nulls count as
            // equal.
            return EqualityComparer<T>.Default.Equals(Value, other);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Immutable{T}"/> is equal to this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Immutable{T}"/> to compare with this instance.
        /// </param>
        /// <returns>
        ///   <see langword="true"/> if the specified <see cref="Immutable{T}"/> is equal to this instance; otherwise, <see langword="false"/>.
        /// </returns>
        public bool Equals(Immutable<T> other)
        {
            // Immutable<T> has no == operator, so this is a reference null check, and a null
            // holder is never equal. These typed overloads and GetHashCode work by value.
            // Equals(object) comes from object.
            return other != null && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        /// <summary>
        /// Returns a hash code for this instance based on the held value.
        /// </summary>
        /// <returns>
        /// A hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(value);
        }
    }
}
