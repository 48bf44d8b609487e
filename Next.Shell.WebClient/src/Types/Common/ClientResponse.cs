namespace Next.Shell.WebClient.Types.Common
{
    /// <summary>
    /// A reply of the catalogue service: its content and the trace id the server gave it.
    /// </summary>
    public class ClientResponse<T>
    {
        public T Data { get; set; }

        public string TraceId { get; set; }
    }
}
