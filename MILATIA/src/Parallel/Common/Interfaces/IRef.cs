namespace MILATIA.Parallel.Common.Interfaces
    {
    /// <summary>
    /// Value-semantic version of <see cref="System.Nullable{T}"/> that relaxes the requirement
    /// that the wrapped value must be a value type.
    /// </summary>
    /// <typeparam name="T">The contained value's type.</typeparam>
    public interface IRef<T> : IValue<T>
        {
        /// <summary>
        /// Gets or sets the contained value.
        /// </summary>
        new T Value
            {
            // Hides IValue.Value to add a setter; through IValue<T> only the getter is reachable.
            get;
            set;
            }
        }
    }
