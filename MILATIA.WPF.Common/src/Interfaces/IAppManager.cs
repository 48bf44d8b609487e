/*
 * Application control: command-line arguments, a bool fullscreen callback, and restart, log-off,
 * exit and loaded operations.
 */
using System;

namespace MILATIA.WPF.Common.Interfaces
{
    public interface IAppManager
    {
        string[] CommandLineArgs { get; set; }
        Action<bool> OnFullscreen { get; set; }
        void Restart();
        void LogOff();
        void Exit();
        void Loaded();
    }
}
