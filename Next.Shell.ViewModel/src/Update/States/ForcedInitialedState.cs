namespace Next.Shell.ViewModel.Update.States
{
    using TM.NutShell.Updater.Update.Interfaces;

    public class ForcedInitialedState : UpdaterStateAbstract
    {
        private readonly string commandLineArguments;
        private readonly bool closeNextShell;

        #region Constructors

        public ForcedInitialedState(string commandLineArgs, bool closeNextShell)
        {
            this.commandLineArguments = commandLineArgs;
            this.closeNextShell = closeNextShell;
        }

        #endregion //Constructors

        #region Public Methods

        /// <summary>
        /// Determines if the execution of the next step is successful.
        /// </summary>
        /// <param name="handled">true if action was successfull</param>
        /// <returns>IUpadtableUpdaterState</returns>
        public override IUpdaterState GetNext(bool handled)
        {
            // Completion is the fallback, used when setup failed.
            var newState = States.UpdateCompletedState.Instance.Initialize(this.Client, this.Connection);

            if (handled)
            {
                newState = new NextShellUpdateState(this.Client, this.Connection);
                // Disposed only after the next state has taken over Client and Connection.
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
                // A zero current version makes the version check always find an update.
                this.Client.CurrentVersion = "0.0.0.0";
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
