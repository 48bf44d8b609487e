using System;

namespace Next.Shell.WebClient.Exceptions
{
    /// <summary>
    /// The controller has not logged in.
    /// </summary>
    [Serializable]
    public class NotAuthorizedException
        : Exception
    {
        public NotAuthorizedException(string message)
            : base(message)
        { }
    }
}
