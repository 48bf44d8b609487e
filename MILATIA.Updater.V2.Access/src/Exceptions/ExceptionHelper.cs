/*
 * Builds UpdaterException instances tagged with an EUpdaterError code, and looks through exception
 * chains for authentication failures. The three short overloads forward to the full one with an
 * empty message or a null inner exception. The full one prefixes any given message with the code
 * name. The controller keeps the exception from its installation check and rethrows it on later
 * calls.
 */
using System;
using System.Net.Cache;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using MILATIA.Updater.V2.Access.Constants;

namespace MILATIA.Updater.V2.Access.Exceptions
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Walks the InnerException chain recursively and returns true if any level is an
        /// AuthenticationException.
        /// </summary>
        public static bool IsAuthenticationException(Exception ex)
        {
            if (ex is AuthenticationException)
                return true;
            if (ex.InnerException != null)
                return IsAuthenticationException(ex.InnerException);

            return false;
        }

        /// <summary>
        /// The installation check uses this overload, so its message is just the code name.
        /// </summary>
        public static UpdaterException GetUpdaterException(EUpdaterError errorCode)
        {
            return GetUpdaterException(errorCode, string.Empty, null);
        }

        public static UpdaterException GetUpdaterException(EUpdaterError errorCode, string errorMessage)
        {
            return GetUpdaterException(errorCode, errorMessage, null);
        }

        public static UpdaterException GetUpdaterException(EUpdaterError errorCode, Exception innerException)
        {
            return GetUpdaterException(errorCode, string.Empty, innerException);
        }

        public static UpdaterException GetUpdaterException(EUpdaterError errorCode, string errorMessage, Exception innerException)
        {
            UpdaterException updaterException = null;

            // For example, UpdaterRegistryKeyEmpty with no message gives
            // "UpdaterRegistryKeyEmpty", and with "x" it gives "UpdaterRegistryKeyEmpty - x".
            if (string.IsNullOrWhiteSpace(errorMessage))
                errorMessage = errorCode.ToString();
            else
                errorMessage = string.Format("{0} - {1}", errorCode, errorMessage);

            // Every branch creates the same exception type, so the code can be told apart only by
            // the ErrorCode set below.
            switch (errorCode)
            {
                case EUpdaterError.None:
                    updaterException = new UpdaterException(errorMessage, innerException);
                    break;
                case EUpdaterError.UpdaterClientExeNotFound:
                case EUpdaterError.UpdaterRegistryKeyEmpty:
                case EUpdaterError.UpdaterRegistryPathMissing:
                    updaterException = new UpdaterException(errorMessage, innerException);
                    break;
                default:
                    updaterException = new UpdaterException(errorMessage, innerException);
                    break;
            }

            updaterException.ErrorCode = errorCode;
            return updaterException;
        }
    }
}
