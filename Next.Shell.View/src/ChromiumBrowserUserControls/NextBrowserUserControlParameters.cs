/*
 * Bundles what a browser user control receives: the catalog id, the JavaScript event and
 * shell-metadata objects, the shell configuration and the settings controller. The full
 * constructor rejects any null argument, while the parameterless one leaves every property null
 * for later assignment.
 */
using Next.Shell.Common.CefJsObjects;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Settings;
using System;

namespace Next.Shell.View.ChromiumBrowserUserControls
{
    public class NextBrowserUserControlParameters
    {
        public NextBrowserUserControlParameters()
        {

        }

        public NextBrowserUserControlParameters(string catId, NextTMJSEvents jsEvents, NextTMJSShellMeta jsMeta, INextShellConfiguration nextShellConfiguration,
                ISettingsController settingsController )
        {
            // Each null check throws ArgumentNullException with the composed text as its parameter
            // name, e.g. "NextBrowserUserControlParameters - Argument: catId".
            CatId = catId ?? throw new ArgumentNullException(nameof(NextBrowserUserControlParameters) + " - Argument: " + nameof(catId));
            JsEvents = jsEvents ?? throw new ArgumentNullException(nameof(NextBrowserUserControlParameters) + " - Argument: " + nameof(jsEvents));
            TMJsMeta = jsMeta ?? throw new ArgumentNullException(nameof(NextBrowserUserControlParameters) + " - Argument: " + nameof(jsMeta));
            NextShellConfiguration = nextShellConfiguration ?? throw new ArgumentNullException(nameof(NextBrowserUserControlParameters) + " - Argument: " + nameof(nextShellConfiguration));
            SettingsController = settingsController ?? throw new ArgumentNullException(nameof(NextBrowserUserControlParameters) + " - Argument: " + nameof(settingsController));
        }

        public string CatId { get; set; }

        public NextTMJSEvents JsEvents { get; set; }

        /// <summary>
        /// The setter is internal, so code outside this assembly can supply the metadata only
        /// through the full constructor.
        /// </summary>
        public NextTMJSShellMeta TMJsMeta { get; internal set; }

        public INextShellConfiguration NextShellConfiguration { get; set; }

        public ISettingsController SettingsController { get; set; }
    }
}
