namespace Next.Shell.ViewModel.Update.States
{
    using System.Reflection;

    using TM.NutShell.Updater.Update.Interfaces;

    /// <summary>
    /// Normal entry state. It builds client and connection info from the arguments and reports the
    /// calling assembly's version as the current one.
    /// </summary>
    public sealed class InitializedState : UpdaterStateAbstract
    {
        #region Private Fields

        private readonly string commandLineArguments;
        private readonly bool closeNextShell;

        #endregion //Private Fields

        #region Constructors

        public InitializedState(string commandLineArgs, bool closeNextShell)
        {
            this.commandLineArguments = commandLineArgs;
            this.closeNextShell = closeNextShell;
        }

        #endregion //Constructors

        #region Public Methods

        /// <summary>
        /// Determines if the execution of the next step is successful.
        /// </summary>
        /// <param name="handled">ture if action was successfull</param>
        /// <returns>IUpadtableUpdaterState</returns>
        public override IUpdaterState GetNext(bool handled)
        {
            // Completion is the default successor, so a failed setup ends the run without
            // updating.
            var newState = States.UpdateCompletedState.Instance.Initialize(this.Client, this.Connection);

            if (handled)
            {
                newState = new NextShellUpdateState(this.Client, this.Connection);
                // Dispose happens after Client and Connection have been passed on to the next
                // state.
                this.Dispose();
            }
            return newState;
        }


        /// <summary>
        /// Handles this State
        /// </summary>
        /// <returns>true if successfull else false</returns>
        public override bool HandleStateActions()
        {
            try
            {
                this.Client = this.CreateClientInformation(this.commandLineArguments, this.closeNextShell);

                // Zeigt UI nicht, wenn Update schon im Hintergrund gestartet wurde, oder wenn keiner vorhanden ist.
                this.Client.ShowUI = false;
                // GetCallingAssembly depends on the caller of this method. Inlining or a different
                // caller changes the reported version.
                this.Client.CurrentVersion = Assembly.GetCallingAssembly().GetName().Version.ToString();
                this.Connection = this.CreateClientConnectionInfo();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
