using System;
using MILATIA.Updater.V2.Access.Constants;

namespace MILATIA.Updater.V2.Access.Exceptions
{
    /// <summary>
    /// Thrown by the AccessController when the updater is not installed correctly; ErrorCode tells
    /// which check failed.
    /// </summary>
    [Serializable]
    public class UpdaterException : Exception
    {
        public UpdaterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public EUpdaterError ErrorCode { get; set; }
    }
}
