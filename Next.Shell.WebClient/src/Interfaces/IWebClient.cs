using System;
using System.Threading.Tasks;
using Next.Shell.WebClient.Types.Common;

namespace Next.Shell.WebClient.Interfaces
{
    /// <summary>
    /// A client of one address of the catalogue service: posts JSON to the routes under it and keeps
    /// the headers that go on every request.
    /// </summary>
    public interface IWebClient : IDisposable
    {
        /// <summary>
        /// Posts the data and reads the reply as T.
        /// </summary>
        Task<ClientResponse<T>> PostAsync<T>(string resourceUri, object data);

        /// <summary>
        /// Posts the data; the reply's content is not read.
        /// </summary>
        Task PostAsync(string resourceUri, object data);

        /// <summary>
        /// Sets Accept-Language to the shell's language.
        /// </summary>
        void SetDefaultRequestHeaders();

        /// <summary>
        /// Sets Accept-Language and, from the head's Schema and Token, Authorization.
        /// </summary>
        void SetDefaultRequestHeaders(dynamic head);
    }
}
