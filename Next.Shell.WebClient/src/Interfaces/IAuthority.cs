namespace Next.Shell.WebClient.Interfaces
{
    /// <summary>
    /// A login of the catalogue service: the remote method and the request it receives.
    /// </summary>
    public interface IAuthority
    {
        string GetAuthTokenMethod { get; }

        IRequest Request { get; }
    }
}
