/*
 * Gives the shell its own names for fifteen context menu commands, each equal in value to the
 * engine's command id.
 */
using CefSharp;

namespace TM.NutShell.Common.CefBrowser.Enums
{
    /// <summary>
    /// The browser's context menu commands whose texts the shell translates.
    /// </summary>
    public enum ECefMenuCommands
    {
        /// <summary>
        /// An id outside these values still casts to this enum but matches no key, so its label
        /// stays unchanged.
        /// </summary>
        Back = CefMenuCommand.Back,
        Forward = CefMenuCommand.Forward,
        Reload = CefMenuCommand.Reload,
        StopLoad = CefMenuCommand.StopLoad,
        Undo = CefMenuCommand.Undo,
        Redo = CefMenuCommand.Redo,
        Cut = CefMenuCommand.Cut,
        Copy = CefMenuCommand.Copy,
        Paste = CefMenuCommand.Paste,
        Delete = CefMenuCommand.Delete,
        SelectAll = CefMenuCommand.SelectAll,
        Print = CefMenuCommand.Print,
        ViewSource = CefMenuCommand.ViewSource,
        ShowDevTools = CefMenuCommand.ShowDevTools,
        CloseDevTools = CefMenuCommand.CloseDevTools
    }
}
