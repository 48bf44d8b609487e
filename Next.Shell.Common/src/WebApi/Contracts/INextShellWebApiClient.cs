/*
 * Disposable client that anonymously posts input data to a named method, cancellably, returning a
 * bool result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Next.Shell.Common.WebApi.Contracts
{
    public interface INextShellWebApiClient : IDisposable
    {
        Task<bool> ExecuteAnonymousPostAsync(string methodName, object inputData, CancellationToken cancellationToken);
    }
}
