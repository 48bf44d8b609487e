using System;

namespace TM.NutShell.Common.HelperTypes
{
    /// <summary>
    /// A registry key or value that was expected is missing.
    /// </summary>
    public class RegistryKeyNotFoundException : Exception
    {
        public RegistryKeyNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
