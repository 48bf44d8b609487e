/*
 * Groups token, schema and language strings, all settable and null until assigned.
 */
namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
    internal class RequestHead
    {
        public string Token { get; set; }
        public string Schema { get; set; }
        public string Language { get; set; }
    }
}
