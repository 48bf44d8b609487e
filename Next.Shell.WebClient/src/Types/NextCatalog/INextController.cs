/*
 * Exposes the parameter set that a catalog controller was built with.
 */
using Next.Shell.WebClient.Types.NextCatalog;
using Next.Shell.WebClient.Interfaces;

namespace Next.Shell.WebClient.Types.NextCatalog
{
    public interface INextController
    {
        NextControllerParameters Parameters { get; }
    }
}
