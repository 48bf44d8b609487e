using System;

namespace Next.Shell.WebClient.Exceptions
{
    /// <summary>
    /// The catalogue service returned no portal address.
    /// </summary>
    [Serializable]
    public class PortalNotFoundException
        : Exception
    {
        public PortalNotFoundException(string message)
            : base(message)
        { }
    }
}
