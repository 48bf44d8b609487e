using System;
using MILATIA.Core.Optionals;

namespace MILATIA.Parallel.Common.Interfaces
    {
    /// <summary>
    /// Result interface - effectively a cross between Failable, Nullable, &amp; Lazy.
    /// </summary>
    /// <typeparam name="T">The contained value's type.</typeparam>
    public interface IResult<T> : IValue<T>, IOptional<T>, IResolvable<T>, IVolatile<T>
        {
        /// <summary>
        /// Get a reference to the Exception object if either accessing Value or TryGetValue
        /// results in an exception.
        ///
        /// It's not null at that point.
        /// </summary>
        Exception Error
            {
            // Get-only. Per the contract above, it holds the exception raised by Value or
            // TryGetValue.
            get;
            }
        }
    }
