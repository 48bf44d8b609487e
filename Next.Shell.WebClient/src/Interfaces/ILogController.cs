using System.Threading.Tasks;
using Next.Shell.Common.CefJsObjects;

namespace Next.Shell.WebClient.Interfaces
{
    /// <summary>
    /// A controller that logs the shell's details to the catalogue service.
    /// </summary>
    public interface ILogController
    {
        Task LogShellMetaData(NextTMJSShellMeta tMJSShellMeta);
    }
}
