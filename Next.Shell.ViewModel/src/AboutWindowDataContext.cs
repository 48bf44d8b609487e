using MILATIA.WPF.Common.MVVM;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Translations;
using System;
using System.Reflection;
using CefSharp;

namespace Next.Shell.ViewModel
{
    /// <summary>
    /// ViewModel of About Window
    /// </summary>
    /// <seealso cref="MILATIA.WPF.Common.MVVM.ViewModelBase" />
    public class AboutWindowDataContext : ViewModelBase
    {
        private static string cefVersion;

        #region Properties

        public static string Version { get; }

        public string CompanyName { get; }

        public string AboutContent { get; }

        public string Copyright { get; }

        public string WindowTitle { get; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutWindowDataContext" /> class.
        /// </summary>
        /// <param name="systemDisplayName">The system display name.</param>
        public AboutWindowDataContext(string systemDisplayName)
        {
            CompanyName = systemDisplayName;
            // The upper year comes from the clock when the instance is built, so a window created
            // in a later year shows that year.
            Copyright = $"© 2014 - {DateTime.Now.Year}\n{LanguageManager.Instance.GetTranslation(49)}";
            AboutContent = $"{LanguageManager.Instance.GetTranslation(20)}:\n" +
                           $"Chromium Web Browser\n" +
                           $"{LanguageManager.Instance.GetTranslation(46)} {cefVersion}";
            WindowTitle = LanguageManager.Instance.GetTranslation(2);
        }

        /// <summary>
        /// Runs once per process, before the first instance or static member access, which is what
        /// guarantees cefVersion is set for the instance constructor.
        /// </summary>
        static AboutWindowDataContext()
        {
            Version = LanguageManager.Instance.GetTranslation(46) + " " + Assembly.GetEntryAssembly().GetName().Version.ToDisplayVersion();
            cefVersion = Assembly.GetAssembly(typeof(CefSharp.WebBrowserExtensions)).GetName().Version.ToString();
        }
    }
}
