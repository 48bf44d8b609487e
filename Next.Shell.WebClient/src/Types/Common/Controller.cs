using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Next.Shell.WebClient.Interfaces;
using TM.NutShell.Common.ControlFile;

namespace Next.Shell.WebClient.Types.Common
{
    /// <summary>
    /// The base of the catalogue controllers. A job a controller does not override is not
    /// supported by it; a controller whose requests carry no language header has no language to
    /// set.
    /// </summary>
    public abstract class Controller : IController, IDisposable
    {
        protected bool disposedValue;

        public virtual Task<string> LoginAsync(string user, string pass, string customerNo, int? traderId)
        {
            return LoginAsync(user, pass, customerNo, traderId, null);
        }

        public virtual Task<string> LoginAsync(string user, string pass, string customerNo, int? traderId, string externalSessionId = null)
        {
            throw new NotSupportedException($"{GetType().Name} has no login.");
        }

        public virtual Task<string> OpenControlFileAsync(ControlFile controlfile)
        {
            throw new NotSupportedException($"{GetType().Name} opens no control file.");
        }

        public virtual Task ExportBasketAsync(string exportPath, string worktaskId, Encoding encoding, bool hideIncludedWorks)
        {
            throw new NotSupportedException($"{GetType().Name} exports no basket.");
        }

        public virtual void SetAcceptLanguage()
        {
        }

        public virtual void SetAcceptLanguage(short languageId)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Throws when the controller has not logged in.
        /// </summary>
        protected virtual void IfNotAuthorizedThrow([CallerMemberName] string callerName = null)
        {
        }

        /// <summary>
        /// Logs in and keeps what the following requests send.
        /// </summary>
        protected virtual Task InitRequestHeadAsync(string user, string pass, string customerNo, int? traderId, string externalSessionId = null)
        {
            return Task.CompletedTask;
        }

        protected virtual void Dispose(bool disposing)
        {
            disposedValue = true;
        }
    }
}
