using Next.Shell.Common.Logging;
using Next.Shell.Common.Settings.Data;
using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Interfaces;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;

namespace Next.Shell.WebClient.Types.NextCatalog
{
    internal sealed class ElasticNextClient : ITracer
    {
        private const string ElasticLog = "next-shell-";
        private readonly IWebClient client;

        public ElasticNextClient(IWebClient webClient)
        {
            client = webClient ?? throw new ArgumentNullException("webClient can not be null");
            client.SetDefaultRequestHeaders();
        }

        /// <summary>
        /// The dynamic cast picks the LogAsync overload from the runtime type of data, so
        /// exceptions, strings and ElasticDmsLog each go to their own handler. The task is not
        /// awaited, so callers never wait on the post and never see its failures.
        /// </summary>
        void ITracer.Critical(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Critical));
        void ITracer.Error(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Error));
        void ITracer.Info(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Information));
        void ITracer.Warning(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Warning));
        void ITracer.Log(object data, TraceEventType type) => Task.Run(() => LogAsync((dynamic)data, type));

        async Task ITracer.LogAsync(object data, TraceEventType type)
        {
            // Same runtime overload choice as the fire-and-forget methods, but here the caller
            // awaits the post and receives its exceptions.
            await LogAsync((dynamic)data, type);
        }
        private async Task LogAsync(Exception ex, TraceEventType type)
        {
            ElasticLog log = new ElasticLog();

            SetCommonProperties(log);
            log.LogType = type.ToString();
            log.Ex = ex;
            log.Message = string.Empty;

            // Index name is the prefix plus the local date, giving one index per day, for example
            // "next-shell-2024-03-05".
            await client.PostAsync(ElasticLog + DateTime.Now.ToString("yyyy-MM-dd"), log);
        }
        private async Task LogAsync(string message, TraceEventType type)
        {
            ElasticLog log = new ElasticLog();

            SetCommonProperties(log);
            log.LogType = type.ToString();
            log.Ex = null;
            log.Message = message;

            await client.PostAsync(ElasticLog + DateTime.Now.ToString("yyyy-MM-dd"), log);
        }
        private async Task LogAsync(ElasticDmsLog log, TraceEventType type)
        {
            try
            {
                await client.PostAsync(ElasticLog + DateTime.Now.ToString("yyyy-MM-dd"), log);
            }
            catch (NextClientHttpException e)
            {
                e.Error(LogServiceProvider.Instance.Get(ELogService.NLogFile));
                throw;
            }
        }

        private void SetCommonProperties(ElasticLog log)
        {
            log.CustomerNo = SettingsManager.Instance.Settings.CustomerNumber;
            log.ShellVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
            log.SystemName = NextShellConfig.Factory.Create(true).SystemName;
            log.TimeStamp = DateTime.Now;
            log.Url = SettingsManager.Instance.Settings.NextLoginAddress;
            log.UserName = SettingsManager.Instance.Settings.NextUserName;
        }
    }
}
