/*
 * Builds the shell's resource set by registering two shared view dictionaries, then trying to load
 * an optional skin file from the application's base directory through DataShield. When the skin
 * loads, it is merged into the main dictionary before styles are loaded.
 */
using System;
using System.IO;
using System.Windows;
using TM.NutShell.Common.Abstracts;
using TM.Protect.DataShield;

namespace Next.Shell.Client.Resources
{
    public class NextShellResourceProvider : ResourceProviderBase
    {
        public NextShellResourceProvider(ResourceDictionary dictionary = null)
            : base(dictionary)
        {
            // Pack URIs into the Next.Shell.View assembly, assigned before LoadStyles runs in
            // either branch.
            ResourceFiles = new[]
                                { 
                                    "/Next.Shell.View;component/Resources/SVG.xaml",
                                    "/Next.Shell.View;component/Resources/styles.xaml",
                                };

            var skinPath = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                ConfigBase.ClientSkin);

            // The skin is optional: a missing file or a failed DataShield load leaves only the
            // shared view styles, skipping the merge.
            if (!File.Exists(skinPath)
                || !DataShield.Instance.LoadResourceFile(
                    skinPath, out var rd))
            {
                LoadStyles();
                return;
            }

            // The skin is merged ahead of the LoadStyles call, so it is already in
            // MainResourceDictionary when that call runs.
            MainResourceDictionary.MergedDictionaries.Add(rd);
            
            LoadStyles();
        }
    }
}
