using System;
using System.Windows;
using TM.NutShell.Common.Logging;
using TM.NutShell.Updater.Update.Interfaces;

namespace Next.Shell.ViewModel.Update.States
{
    /// <summary>
    /// A start step that runs the updater silently, as if no version were installed.
    /// </summary>
    public sealed class ForcedInitializedState : UpdaterStateAbstract
    {
        private readonly string commandLineArguments;
        private readonly bool closeNextShell;

        /// <summary>
        /// Initializes a new instance of the <see cref="ForcedInitializedState"/> class.
        /// </summary>
        /// <param name="commandLineArgs">The command line arguments.</param>
        /// <param name="closeNextShell">if set to <c>true</c> [close next shell].</param>
        public ForcedInitializedState(string commandLineArgs, bool closeNextShell)
        {
            commandLineArguments = commandLineArgs;
            this.closeNextShell = closeNextShell;
        }

        /// <summary>
        /// Gets the next state.
        /// </summary>
        /// <param name="handled">if set to <c>true</c> the arguments were handled.</param>
        /// <returns>Returns <inherited /></returns>
        public override IUpdaterState GetNext(bool handled)
        {
            // The completed state is the default when the arguments were not handled. This state
            // is disposed only on the handled path.
            var nextState = UpdateCompletedState.Instance.Initialize(Client, Connection);

            if (handled)
            {
                nextState = new ForcedNextShellUpdateState(Client, Connection);

                Dispose();
            }

            return nextState;
        }

        /// <summary>
        /// Executes the state actions.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <returns>
        /// Returns <inherited />
        /// </returns>
        public override bool HandleStateActions(object logger)
        {
            try
            {
                Client = CreateClientInformation(commandLineArguments, closeNextShell);
                Client.ShowUI = false;
                // Reporting the lowest four-part version makes any offered version count as newer.
                Client.CurrentVersion = "0.0.0.0";
                Connection = CreateClientConnectionInfo();

                return true;
            }
            catch (Exception ex)
            {
                (logger as ITracer)?.Error(ex);
                return false;
            }
        }
    }
}
