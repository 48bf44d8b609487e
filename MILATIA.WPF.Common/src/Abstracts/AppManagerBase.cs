/*
 * Base app manager: Exit terminates the process with the current Environment.ExitCode, Restart
 * must be supplied by subclasses, and LogOff and Loaded do nothing unless overridden.
 */
using System;
using MILATIA.WPF.Common.Interfaces;

namespace MILATIA.WPF.Common.Abstracts
{
    public abstract class AppManagerBase : IAppManager
    {
        public string[] CommandLineArgs { get; set; }
        public Action<bool> OnFullscreen { get; set; }
        public virtual void Exit()
        {
            Environment.Exit(Environment.ExitCode);
        }

        public virtual void LogOff()
        {
           
        }

        public abstract void Restart();

        public virtual void Loaded()
        {
        }
    }
}
