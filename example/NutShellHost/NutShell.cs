using System;
using System.Threading;
using System.Windows;
using TM.NutShell.Common.Abstracts;
using TM.NutShell.Common.Interfaces;

namespace NutShellHost
{
    /// <summary>
    /// The host's application as the plug-in sees it: one instance per application id, held by a
    /// named mutex that is released before the plug-in restarts the program.
    /// </summary>
    public sealed class NutShell : Application, INutShell
    {
        private Mutex instanceMutex;

        public IApplicationManager ApplicationManager { get; set; }

        public ResourceProviderBase ResourceProvider { get; set; }

        public bool IsFirstInstance(string applicationId)
        {
            instanceMutex = new Mutex(true, "NutShellHost_" + applicationId, out var createdNew);
            return createdNew;
        }

        public void UnregisterOnRestart(object sender, EventArgs e)
        {
            instanceMutex?.ReleaseMutex();
            instanceMutex?.Dispose();
            instanceMutex = null;
        }
    }
}
