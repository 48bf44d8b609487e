/*
 * Starts, stops, shows and hides the WPF shell process. Restart runs a new copy of the same
 * assembly with a command line from the parser, then kills the current process. The constructor
 * restarts at once when the parser holds remote-debug arguments. Exit and Restart both try to
 * delete the CEF cache first. BringIntoView, Loaded and Logoff act on the application's main
 * window.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using TM.NutShell.Common.CefBrowser;
using TM.NutShell.Common.Controls;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;
using Next.Shell.Common.CommandLine;

namespace Next.Shell.Common
{
    public sealed class NextShellApplicationManager : IApplicationManager
    {
        private readonly NextShellCommandLineParser commandLineParser;

        public event EventHandler UnregisterOnRestart;

        public Action<bool> OnFullscreenCallback { get; }

        public NextShellApplicationManager(NextShellCommandLineParser parser)
        {
            commandLineParser = parser;

            // With remote-debug arguments the constructor does not return normally: Restart starts
            // the new process and kills this one.
            if (parser.ContainsRemoteDebugArgs)
            {
                Restart();
            }
        }

        public void Exit()
        {
            ClearCefCache();

            // Ends the process with the exit code already set, without going through the WPF
            // shutdown.
            Environment.Exit(Environment.ExitCode);
        }

        public void Loaded()
        {
            Application.Current.MainWindow?.Show();
        }

        public void Logoff()
        {
            Application.Current.MainWindow?.Hide();
        }

        public void Restart()
        {
            // Raised before the kill, so subscribers can unregister while this process still runs.
            UnregisterOnRestart?.Invoke(this, EventArgs.Empty);

            var currentProcess = Process.GetCurrentProcess();
            // A remote-debug start gets the parser's shell command line; any other start gets its
            // plain one.
            var cmd = commandLineParser.ContainsRemoteDebugArgs ? commandLineParser.GetShellCommandLine() : commandLineParser.GetCommandLine();

            //Clearing the cache makes Angular-Pages forget about our valid session
            ClearCefCache();
            
            // The new process runs the same entry assembly; an empty command line starts it
            // without arguments.
            var startInfo = string.IsNullOrEmpty(cmd) ? new ProcessStartInfo(Application.ResourceAssembly.Location) : new ProcessStartInfo(Application.ResourceAssembly.Location, cmd) { UseShellExecute = true };
            Process.Start(startInfo);
            // Kill ends this process at once, so nothing after this line runs.
            currentProcess.Kill();
        }

        public void BringIntoView()
        {
            // Invoke blocks the caller until the UI thread has run the block at the low
            // ContextIdle priority.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!(Application.Current.MainWindow is TMWindow window))
                {
                    return;
                }

                if (!window.IsVisible)
                {
                    window.Show();
                }

                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }

                window.Activate();
                // Switching Topmost on and off again raises the window above the others without
                // leaving it always on top.
                window.Topmost = true;
                window.Topmost = false;
                window.Focus();

            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Used for development only
        /// Clearing the cache makes Angular-Pages forget about our valid session
        /// </summary>
        private void ClearCefCache()
        {
            // Runs only when the process command line contains /ts. The delete is recursive, and a
            // failure is logged instead of thrown, so Exit and Restart go on.
            if (Environment.CommandLine.Contains("/ts") || Environment.CommandLine.Contains("/ts2"))
            {
                try
                {
                    if (Directory.Exists(CefSharpBrowser.CachePath))
                    {
                        Directory.Delete(CefSharpBrowser.CachePath, true);
                    }
                }
                catch (Exception ex)
                {
                    ex.Error(LogServiceProvider.Instance.Get(ELogService.DefaultLog));
                }
            }
        }
    }
}
