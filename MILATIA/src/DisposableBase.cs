using System;

namespace MILATIA
{
    /// <summary>
    /// Base abstract class for when an interface requires IDisposable
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        /// <summary>
        /// Disposes this class
        /// </summary>
        /// <param name="disposing">Indicates if we should be disposing of Managed Resources</param>
        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// Disposes this class
        /// </summary>
        public void Dispose()
        {
            // Each Dispose() call reaches Dispose(true), so overrides must tolerate repeat calls;
            // the finalizer is then skipped.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
