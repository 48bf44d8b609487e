using System.Threading.Tasks;

namespace Next.Shell.WebClient.Interfaces
{
    /// <summary>
    /// A controller that closes the order of an exported basket.
    /// </summary>
    public interface ICloseOrder
    {
        /// <summary>
        /// The catalogue version the login reported.
        /// </summary>
        string NextVersion { get; }

        /// <summary>
        /// The customer number the login reported.
        /// </summary>
        string CustomerNo { get; }

        Task CloseExportedOrder(string worktaskId);
    }
}
