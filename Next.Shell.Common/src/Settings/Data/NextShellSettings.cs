/*
 * Holds the single shared set of shell plugin settings (an id, a header and a content control),
 * created by Lazy on the first read of Instance.
 */
using System;
using System.Windows.Controls;

namespace Next.Shell.Common.Settings.Data
{
    using TM.NutShell.Common.Interfaces;

    public class NextShellSettings : IShellPluginSettings
    {
        private static readonly Lazy<NextShellSettings> InstanceValue = 
            new Lazy<NextShellSettings>(() => new NextShellSettings());

        private NextShellSettings()
        {
        }

        public static NextShellSettings Instance => 
            InstanceValue.Value;

        public string PluginId { get; set; }

        public string Header { get; set; }

        public ContentControl Content { get; set; }
    }
}
