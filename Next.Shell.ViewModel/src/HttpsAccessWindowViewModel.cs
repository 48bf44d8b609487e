/*
 * View model for a window that checks whether this machine can complete an HTTPS request to an
 * update service, or lets the user postpone or dismiss the check. A successful test, remind-me and
 * close each ask the registered view service to close this window. A failed test leaves the window
 * open, logs the exception, increments RetryCount and shows that count on the test button.
 * Property setters go through SetPropertySafe so the bound view is notified.
 */
using MILATIA.WPF.Command;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Translations;
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using TM.NutShell.Common.Extensions;

namespace Next.Shell.ViewModel
{
    public class HttpsAccessWindowViewModel : ViewModelBase
    {
        private string windowTitle;
        private int retryCount;
        private string testButtonText;

        /// <summary>
        /// A null title becomes an empty string, so bindings never see null.
        /// </summary>
        public HttpsAccessWindowViewModel(string windowTitle = null)
        {
            WindowTitle = windowTitle ?? string.Empty;
            CloseCommand = new RelayCommand(ExecuteCloseCommand);
            RemindMeCommand = new RelayCommand(ExecuteRemindMeCommand);
            TestConnectionCommand = new RelayCommand(ExecuteTestConnectionCommand);
            TestButtonText = LanguageManager.Instance.GetTranslation(92);
        }

        public string WindowTitle
        {
            get { return windowTitle; }
            set { SetPropertySafe(ref windowTitle, value, nameof(WindowTitle)); }
        }

        public string TestButtonText
        {
            get { return testButtonText; }
            set { SetPropertySafe(ref testButtonText, value, nameof(TestButtonText)); }
        }

        public int RetryCount
        {
            get { return retryCount; }
            set { SetPropertySafe(ref retryCount, value, nameof(RetryCount)); }
        }

        public RelayCommand CloseCommand { get; }

        public RelayCommand RemindMeCommand { get; }

        public RelayCommand TestConnectionCommand { get; }

        private void ExecuteTestConnectionCommand()
        {
            // The JSON body carries only the local current time.
            dynamic payload = new ExpandoObject();
            payload.timeStamp = DateTime.Now;
            var json = JsonConvert.SerializeObject(payload);
            byte[] data = Encoding.UTF8.GetBytes(json);

            var request = (HttpWebRequest)WebRequest.Create("https://updater.example/api/Metadata/GetUpdaterURLV1");
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            // The length comes from the encoded bytes, not the string, so multi-byte characters
            // are counted correctly.
            request.ContentLength = data.Length;
            request.Method = "POST";
            request.ContentType = "application/json";

            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // The response body is never read, and the response is disposed at once; an HTTP
                // error status makes GetResponse throw, so it takes the same catch path as a
                // network failure.
                using ((HttpWebResponse)request.GetResponse())
                {
                }

                ServiceManager.GetService<IViewService>().CloseWindow(this);
            }
            catch (Exception ex)
            {
                ex.EventLogError();
                RetryCount++;
                // The label is rebuilt from the base translation each time, so after the second
                // failure it reads "label (2)" rather than piling up counts.
                TestButtonText = string.Format("{0} ({1})", LanguageManager.Instance.GetTranslation(92), RetryCount);
            }
        }

        private void ExecuteRemindMeCommand()
        {
            // The invariant culture keeps the stored timestamp format independent of the user's
            // locale.
            SettingsManager.Instance.Settings.StartupTrigger = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            SettingsManager.Instance.SaveSettings();
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }

        private void ExecuteCloseCommand()
        {
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }
    }
}
