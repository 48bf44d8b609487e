namespace Next.Shell.WebClient.Interfaces
{
    /// <summary>
    /// The body of a request to the catalogue service.
    /// </summary>
    public interface IRequest
    {
    }
}
