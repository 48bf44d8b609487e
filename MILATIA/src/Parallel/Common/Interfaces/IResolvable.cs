namespace MILATIA.Parallel.Common.Interfaces
    {
    /// <summary>
    /// Refinement of <see cref="IValue{T}"/> which provides the ability to determine if the
    /// value has been set or not.
    /// </summary>
    /// <typeparam name="T">The contained value's type.</typeparam>
    public interface IResolvable<out T>
        {
        /// <summary>
        /// Used to determine if the value of <see cref="IValue{T}.Value"/> has been
        /// set/resolved. Useful for evaluating the results of functionality which
        /// represents an operation or scenario that may not have completed yet.
        /// But remember it's a snapshot.
        /// </summary>
        bool HasValue
            {
            // May turn true after it is read, so a false result can be stale by the time it is
            // acted on.
            get;
            }
        }
    }
