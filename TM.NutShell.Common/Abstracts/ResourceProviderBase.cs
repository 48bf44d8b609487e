using System;
using System.Windows;

namespace TM.NutShell.Common.Abstracts
{
    /// <summary>
    /// The resources a plug-in gives the host's application: the dictionaries named in
    /// ResourceFiles, merged into MainResourceDictionary by LoadStyles, and MainResourceDictionary
    /// merged into the application's resources.
    /// </summary>
    public abstract class ResourceProviderBase
    {
        protected ResourceProviderBase(ResourceDictionary dictionary = null)
        {
            MainResourceDictionary = dictionary ?? new ResourceDictionary();
            ResourceFiles = new string[0];
        }

        public ResourceDictionary MainResourceDictionary { get; }

        protected string[] ResourceFiles { get; set; }

        /// <summary>
        /// Merges the resource files and hands the whole dictionary to the application.
        /// </summary>
        public void LoadStyles()
        {
            foreach (var file in ResourceFiles)
            {
                MainResourceDictionary.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(file, UriKind.Relative) });
            }

            var resources = Application.Current?.Resources;
            if (resources != null && !resources.MergedDictionaries.Contains(MainResourceDictionary))
            {
                resources.MergedDictionaries.Add(MainResourceDictionary);
            }
        }
    }
}
