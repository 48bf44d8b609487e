using System;

namespace TM.NutShell.Common.Interfaces
{
    /// <summary>
    /// What the host asks of a plug-in's application: show, hide, restart, exit, bring it forward.
    /// </summary>
    public interface IApplicationManager
    {
        event EventHandler UnregisterOnRestart;

        Action<bool> OnFullscreenCallback { get; }

        void Exit();

        void Loaded();

        void Logoff();

        void Restart();

        void BringIntoView();
    }
}
