using System;
using System.Threading.Tasks;

namespace TM.NutShell.Common.Core.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets the task run without awaiting it; an exception it ends with goes to onException.
        /// </summary>
        public static async void SafeFireAndForget(this Task task, bool continueOnCapturedContext = true, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception ex) when (onException != null)
            {
                onException(ex);
            }
        }
    }
}
