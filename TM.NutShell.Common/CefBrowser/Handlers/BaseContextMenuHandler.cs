using System.Collections.Generic;
using CefSharp;
using TM.NutShell.Common.CefBrowser.Enums;

namespace TM.NutShell.Common.CefBrowser.Handlers
{
    /// <summary>
    /// Gives the browser's context menu items the texts of the shell's language.
    /// </summary>
    public class BaseContextMenuHandler : IContextMenuHandler
    {
        private readonly Dictionary<ECefMenuCommands, string> descriptions = new Dictionary<ECefMenuCommands, string>();

        public BaseContextMenuHandler(IWebBrowser browser)
        {
            Browser = browser;
        }

        public IWebBrowser Browser { get; }

        /// <summary>
        /// Replaces the texts of the commands given; a null text keeps the engine's own.
        /// </summary>
        public void UpdateDescription(IDictionary<ECefMenuCommands, string> newDescriptions)
        {
            foreach (var description in newDescriptions)
            {
                descriptions[description.Key] = description.Value;
            }
        }

        public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            for (var index = 0; index < model.Count; index++)
            {
                if (descriptions.TryGetValue((ECefMenuCommands)model.GetCommandIdAt(index), out var text) && text != null)
                {
                    model.SetLabelAt(index, text);
                }
            }
        }
    }
}
