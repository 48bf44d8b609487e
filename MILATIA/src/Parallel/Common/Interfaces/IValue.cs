using System;

namespace MILATIA.Parallel.Common.Interfaces
    {
    /// <summary>
    /// Represents an operation or scenario that may not have completed yet
    /// but will in the future.
    /// </summary>
    /// <typeparam name="T">Type of value.</typeparam>
    public interface IValue<out T>
        {
        /// <summary>
        /// Get-only, which lets T be covariant, e.g. IValue&lt;string&gt; as IValue&lt;object&gt;.
        /// </summary>
        T Value
            {
            get;
            }
        }
    }
