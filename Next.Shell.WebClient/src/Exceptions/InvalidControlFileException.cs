using System;

namespace Next.Shell.WebClient.Exceptions
{
    /// <summary>
    /// The control file holds nothing the catalogue can open.
    /// </summary>
    [Serializable]
    public class InvalidControlFileException
        : Exception
    {
        public InvalidControlFileException(string message)
            : base(message)
        { }
    }
}
