using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Interfaces;
using Next.Shell.WebClient.Types.NextCatalog;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Next.Shell.WebClient.Types
{
    /// <summary>
    /// SHELL Configurations
    /// </summary>
    public class ShellConfigController : Common.Controller, IShellConfigController
    {
        /// <summary>
        /// One client for all calls, with its default request headers set once in the constructor.
        /// </summary>
        private readonly IWebClient configClient;
        /// <summary>
        /// <see cref="ShellConfigController"/>
        /// </summary>
        /// <param name="host"><see cref="Common.Controller._host"/></param>
        /// <param name="apiUri"><see cref="Common.Controller._apiUri"/></param>
        /// <param name="proxy">System.Net.IWebProxy</param>
        /// <param name="isInfinitTimeout"><see cref="Common.Controller.IsInfinitTimeout"/></param>
        public ShellConfigController(String host, String apiUri, IWebProxy proxy = null, Boolean isInfinitTimeout = true)
        {
            configClient = new NextClient(host, apiUri, proxy, isInfinitTimeout);
            configClient.SetDefaultRequestHeaders(WebApp.TMServe.User.Application.Basket);
            // Sets the process-wide ServicePointManager protocol to TLS 1.2 only, so every HTTP
            // connection in the application is affected, not just this client. It runs after the
            // client is built, at each construction.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Disposes the client, which drops its HttpClient from the factory.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposedValue)
                configClient.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// <inheritdoc cref="GetConfigsAsync(IEnumerable{Guid})"/>
        /// </summary>
        /// <param name="ids"><inheritdoc cref="Request.Ids" path="/summary"/></param>
        /// <returns><inheritdoc cref="GetConfigsAsync(IEnumerable{Guid})"/></returns>
        public IEnumerable<CatalogInfo> GetConfigs(IEnumerable<Guid> ids = null)
        {
            IAuthority requestAuth = new ShellConfigAuthority(ids);
            // Task.Run moves the async post onto a thread-pool thread so blocking with Wait does
            // not deadlock on a captured synchronization context. A failure surfaces from Wait as
            // an AggregateException, not the original exception.
            Task<Common.ClientResponse<GetShellConfigResponse>> task = Task.Run(async () => await configClient.PostAsync<GetShellConfigResponse>(requestAuth.GetAuthTokenMethod, requestAuth.Request));
            task.Wait();
            Common.ClientResponse<GetShellConfigResponse> response = task.Result;
            // Only a null Data or a null CatalogInfos list throws; an empty list is returned as
            // is.
            if (response.Data?.CatalogInfos == null)
                throw new CatalogInfoNotFoundException("Function: GetConfigs", ids);

            return response.Data.CatalogInfos;
        }

        /// <summary>
        /// Get the SHELL Configurations on specific ids
        /// </summary>
        /// <param name="ids">Collection of Guids are passed as initial preferences settings on catalog loading.<br/>
        /// If not specified, SHELL will load default configuration</param>
        /// <returns>
        /// List of SHELL Configurations:<br/>
        /// Type: <see cref="IEnumerable{CatalogInfo}"/><br/>
        /// <see cref="CatalogInfo"/><br/><br/>
        /// or<br/><br/>
        /// <see cref="CatalogInfoNotFoundException"/> <see langword="when"/> Data is <see langword="null"/> or Data.CatalogInfos is <see langword="null"/>
        /// </returns>
        public async Task<IEnumerable<CatalogInfo>> GetConfigsAsync(IEnumerable<Guid> ids = null)
        {
            IAuthority requestAuth = new ShellConfigAuthority(ids);

            // A null ids value is passed through to ShellConfigAuthority, which builds the request
            // for the default configuration.
            Common.ClientResponse<GetShellConfigResponse> response = await configClient.PostAsync<GetShellConfigResponse>(requestAuth.GetAuthTokenMethod, requestAuth.Request);
            // Same rule as the synchronous method: null throws, empty passes.
            if (response.Data?.CatalogInfos == null)
                throw new CatalogInfoNotFoundException("Function: GetConfigsAsync", ids);

            return response.Data.CatalogInfos;
        }
    }
}
