/*
 * Starts the WPF application as the host of one plug-in. On startup it builds a MEF container over
 * the Next.Shell.*.dll assemblies in the program folder, takes the plug-in's INutShellContent,
 * sends unhandled dispatcher exceptions to the plug-in's handler and lets the plug-in initialize
 * against the application. Styles are loaded and the main window is built from the plug-in's parts
 * only after a successful initialize; a failed one shuts the application down.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using MILATIA.WPF.Enums;
using TM.NutShell.Common.Controls;
using TM.NutShell.Common.Interfaces;

namespace NutShellHost
{
    /// <summary>
    /// Loads the plug-in found beside the program through MEF, starts it and shows its contents in
    /// the main window: the header parts above, the main content, the status bar below.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // The host's Application is the INutShell the plug-in casts Application.Current to.
            var app = new NutShell { ShutdownMode = ShutdownMode.OnMainWindowClose };
            app.Startup += async (sender, e) =>
            {
                var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "Next.Shell.*.dll");
                // GetExportedValue throws unless exactly one INutShellContent is exported, so two
                // matching plug-in assemblies in the folder stop startup.
                var content = new CompositionContainer(catalog).GetExportedValue<INutShellContent>();
                // This is registered before Initialize, so exceptions raised on the dispatcher
                // while the plug-in initializes also reach its handler; with no handler, Handled
                // stays false.
                app.DispatcherUnhandledException += (s, args) => args.Handled = content.UnhandledExceptionHandler?.Handle(s, args) ?? false;

                if (!await content.Initialize(app))
                {
                    app.Shutdown();
                    return;
                }

                // Both properties are null-checked, so a plug-in that sets neither still gets a
                // window.
                app.ResourceProvider?.LoadStyles();
                app.MainWindow = CreateMainWindow(content);
                app.ApplicationManager?.Loaded();
            };
            app.Run();
        }

        private static TMWindow CreateMainWindow(INutShellContent content)
        {
            var header = new DockPanel();
            // Missing header or status bar parts are replaced with empty ContentControls, so the
            // docking layout is built the same way in every case.
            var headerLeft = content.WindowHeaderLeftContent ?? new ContentControl();
            DockPanel.SetDock(headerLeft, Dock.Left);
            header.Children.Add(headerLeft);
            header.Children.Add(content.WindowHeaderRightContent ?? new ContentControl());

            var root = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);
            var statusBar = content.WindowStatusBarContent ?? new ContentControl();
            DockPanel.SetDock(statusBar, Dock.Bottom);
            root.Children.Add(statusBar);
            // The main content is added last because a DockPanel fills its remaining space with
            // its last child by default.
            root.Children.Add(content.MainContent);

            var window = new TMWindow { Content = root, Width = 1280, Height = 800, SizeToContent = SizeToContent.Manual };
            var buttons = content.WindowButtonOptions;
            // Each button shows only when its flag is set; for example, Minimize|Close leaves the
            // maximize button collapsed.
            window.SetMinimizeButtonVisibility(buttons.HasFlag(EWindowButtonOption.Minimize) ? Visibility.Visible : Visibility.Collapsed);
            window.SetMaximizeButtonVisibility(buttons.HasFlag(EWindowButtonOption.Maximize) ? Visibility.Visible : Visibility.Collapsed);
            window.SetCloseButtonVisibility(buttons.HasFlag(EWindowButtonOption.Close) ? Visibility.Visible : Visibility.Collapsed);
            return window;
        }
    }
}
