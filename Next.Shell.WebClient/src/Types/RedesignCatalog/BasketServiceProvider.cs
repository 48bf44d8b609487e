/*
 * Picks a basket web service by matching a host against the configured URLs, then uses it to
 * export the basket as an XML file or to clear the basket. The constructor resolves the service
 * once, and both operations reuse it. Dispose only drops the host and service references.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MILATIA.Serialization;
using Next.Shell.Common.Settings.Data;
using Next.Shell.WebClient.BasketWebService;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.Extensions;

namespace Next.Shell.WebClient.Types.RedesignCatalog
{
    using ExportBasket;

    class BasketServiceProvider : IDisposable
    {
        private readonly int _languageId;
        private bool disposedValue;
        private string _host;
        private BasketService _basketService;

        public BasketServiceProvider(string host, int languageId)
        {
            // _host must be assigned before GetBasketService runs, because the lookup matches
            // configured URLs against it.
            _host = host;
            _basketService = GetBasketService();
            this._languageId = languageId;
        }

        public async Task ExportTcdbest3Aw3XmlAsync(string path)
        {
            var xmlDocument = await _basketService.CreateTcdbest3Aw3Async(_languageId);
            var xml = XmlSerializer.SerializeToString(xmlDocument);
            // If serialization yields null, nothing is written.
            xml?.WriteToDisk(path);
        }

        public void DeleteBasket()
        {
            _basketService.DeleteBasketContent();
        }
        
        private BasketService GetBasketService()
        {
            var configuration = NextShellConfig.Factory.Create(true);

            // The first entry, in enumeration order, whose URL contains the host as a substring
            // decides the service; its key must parse as an integer or Int32.Parse throws.
            foreach (var urls in configuration.Urls)
            {
                if (urls.Value.Contains(_host))
                {
                    switch (Int32.Parse(urls.Key))
                    {
                        case 47:
                            return new BasketServiceLive(SettingsManager.Instance.Settings.RedesignSettings.SID);
                        case 48:
                            return new BasketServiceIntegration(SettingsManager.Instance.Settings.RedesignSettings.SID);
                        case 1001:
                            return new BasketServiceTest(SettingsManager.Instance.Settings.RedesignSettings.SID);
                        default:
                            // A matching entry with any other key throws at once, so later entries
                            // are never checked.
                            throw new NullReferenceException();
                    }
                }
            }
            // Reached when no configured URL contains the host.
            throw new NullReferenceException();
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // After the first call, repeated calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _host = null;
                    _basketService = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
