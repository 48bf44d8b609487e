using System.Text;
using System.Threading.Tasks;
using TM.NutShell.Common.ControlFile;

namespace Next.Shell.WebClient.Interfaces
{
    /// <summary>
    /// The service of one catalogue: login, control files, basket export and the language of its
    /// requests.
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// Logs in and returns the address the browser opens.
        /// </summary>
        Task<string> LoginAsync(string user, string pass, string customerNo, int? traderId);

        /// <summary>
        /// Hands the control file to the catalogue and returns the address that shows it.
        /// </summary>
        Task<string> OpenControlFileAsync(ControlFile controlfile);

        /// <summary>
        /// Writes the basket of the work task as the order files into the export path.
        /// </summary>
        Task ExportBasketAsync(string exportPath, string worktaskId, Encoding encoding, bool hideIncludedWorks);

        /// <summary>
        /// The requests take the shell's language.
        /// </summary>
        void SetAcceptLanguage();

        /// <summary>
        /// The requests take the catalogue's language.
        /// </summary>
        void SetAcceptLanguage(short languageId);
    }
}
