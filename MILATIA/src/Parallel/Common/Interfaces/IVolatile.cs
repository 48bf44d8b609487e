using System;

namespace MILATIA.Parallel.Common.Interfaces
    {
    /// <summary>
    /// Represents an operation or scenario that may not have completed yet
    /// but will in the future and will probably arrive via an exception
    /// handler.
    /// </summary>
    /// <typeparam name="T">Type of value.</typeparam>
    public interface IVolatile<T>
        {
        /// <summary>
        /// Attempt to retrieve a value of type <typeparamref name="T"/>.
        /// </summary>
        /// <remarks>
        /// This method provides a safe way to attempt to retrieve a value that
        /// may or may not be valid.
        /// </remarks>
        /// <param name="value">Value of type <typeparamref name="T"/>.</param>
        /// <returns>True if <paramref name="value"/> was successfully retrieved,
        /// false if not.</returns>
        bool TryGetValue(out T value);
        }
    }
