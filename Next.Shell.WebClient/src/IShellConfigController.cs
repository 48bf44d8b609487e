/*
 * Declares the disposable contract for loading catalog configurations, synchronously or
 * asynchronously, optionally restricted to a set of ids.
 */
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Next.Shell.WebClient
{
    public interface IShellConfigController : IDisposable
    {
        IEnumerable<CatalogInfo> GetConfigs(IEnumerable<Guid> ids = null);
        Task<IEnumerable<CatalogInfo>> GetConfigsAsync(IEnumerable<Guid> ids = null);
    }
}
