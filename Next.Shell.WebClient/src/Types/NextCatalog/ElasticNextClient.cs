/*
 * Sends log entries to an Elasticsearch-style endpoint through the injected web client, posting
 * each entry under a per-day path. The ITracer members cast their data to dynamic, so the private
 * LogAsync overload is picked at run time by the data's type: exceptions and strings get a fresh
 * ElasticLog filled with catalogue settings, while a ready ElasticDmsLog is posted unchanged.
 */
using Next.Shell.Common.Logging;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Models;
using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Interfaces;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;

namespace Next.Shell.WebClient.Types.NextCatalog
{
    public sealed class ElasticNextClient : ITracer
    {
        /// <summary>
        /// Prefix of the post target; each call appends the local date as yyyy-MM-dd, giving one
        /// target per day.
        /// </summary>
        private const string ElasticLog = "next-shell-";
        private readonly IWebClient client;
        private readonly CatalogInfo catalogInfo;
        private readonly ISettingsController settingsController;

        /// <summary>
        /// Logs of the catalogue, with the user, customer and system of its settings.
        /// </summary>
        public ElasticNextClient(CatalogInfo catalogInfo, ISettingsController settingsController, IWebClient webClient)
        {
            this.catalogInfo = catalogInfo;
            this.settingsController = settingsController;
            client = webClient ?? throw new ArgumentNullException("webClient can not be null");
            // Headers are set once here and reused by every later post.
            client.SetDefaultRequestHeaders();
        }

        /// <summary>
        /// These calls return at once; the post runs on the thread pool and its exceptions don't
        /// reach the caller.
        /// </summary>
        void ITracer.Critical(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Critical));
        void ITracer.Error(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Error));
        void ITracer.Info(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Information));
        void ITracer.Warning(object data) => Task.Run(() => LogAsync((dynamic)data, TraceEventType.Warning));
        void ITracer.Log(object data, TraceEventType type) => Task.Run(() => LogAsync((dynamic)data, type));

        /// <summary>
        /// The awaitable path, so callers here do see failures from the post.
        /// </summary>
        async Task ITracer.LogAsync(object data, TraceEventType type)
        {
            await LogAsync((dynamic)data, type);
        }
        private async Task LogAsync(Exception ex, TraceEventType type)
        {
            ElasticLog log = new ElasticLog();

            SetCommonProperties(log);
            log.LogType = type.ToString();
            log.Ex = ex;
            // Exception entries carry an empty message rather than null.
            log.Message = string.Empty;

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
        /// <summary>
        /// No common properties are added; HTTP failures are written to the NLog file logger and
        /// then rethrown.
        /// </summary>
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
            // Settings are looked up by the catalogue id as a string and must implement
            // ICatalogSettings, or the cast throws.
            var settings = (ICatalogSettings)settingsController.Settings.GetSettings(catalogInfo.Id.ToString());
            log.CustomerNo = settings.CustomerNumber;
            // Four-part version of the assembly running this code.
            log.ShellVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
            log.SystemName = catalogInfo.SystemDisplayName;
            log.TimeStamp = DateTime.Now;
            log.Url = settings.SelectedSystemUrl;
            log.UserName = settings.User;
        }
    }
}
