/*
 * Defines the shape of a web client. Subclasses supply sending, getting, building the request
 * body, reading the reply and releasing resources. This class fixes the two PostAsync overloads
 * without a token and the public Dispose, which calls Dispose(true).
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Next.Shell.WebClient.Interfaces;

namespace Next.Shell.WebClient.Types.Common
{
    /// <summary>
    /// The base of the web clients: the calls without a cancellation token hand on to those with
    /// one that cannot be cancelled.
    /// </summary>
    public abstract class ClientBase : IWebClient
    {
        protected bool disposedValue;

        public Task<ClientResponse<T>> PostAsync<T>(string resourceUri, object data)
        {
            return PostAsync<T>(resourceUri, data, CancellationToken.None);
        }

        public Task PostAsync(string resourceUri, object data)
        {
            return PostAsync(resourceUri, data, CancellationToken.None);
        }

        /// <summary>
        /// GetAsync is not part of IWebClient, so a caller needs a ClientBase reference to reach
        /// it.
        /// </summary>
        public abstract Task<ClientResponse<T>> GetAsync<T>(string resourceUri, CancellationToken token);

        public abstract Task<ClientResponse<T>> PostAsync<T>(string resourceUri, object data, CancellationToken token);

        public abstract Task PostAsync(string resourceUri, object data, CancellationToken token);

        public abstract void SetDefaultRequestHeaders();

        public abstract void SetDefaultRequestHeaders(dynamic head);

        public void Dispose()
        {
            Dispose(true);
            // A finalizer declared by a subclass is skipped once Dispose has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subclasses build the request body from the data, the encoding and the media type.
        /// </summary>
        protected abstract HttpContent CreateHttpContent(object data, Encoding enc, string mediaType, CancellationToken token);

        protected abstract Task<ClientResponse<T>> GetResponseAsync<T>(HttpResponseMessage response, CancellationToken token);

        protected abstract void Dispose(bool disposing);
    }
}
