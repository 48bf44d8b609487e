/*
 * Holds a portal URL returned by a voucher import.
 */
namespace Next.Shell.WebClient.Types.NextCatalog
{
    internal class ImportVoucherResponse
    {
        public string PortalUrl { get; set; }
    }
}
