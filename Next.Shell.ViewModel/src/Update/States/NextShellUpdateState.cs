namespace Next.Shell.ViewModel.Update.States
{
    using TM.NutShell.Updater.Update.Data;
    using TM.NutShell.Updater.Update.Interfaces;

    /// <summary>
    /// Checks for a newer Next Shell version and runs the update when one exists, recording the
    /// outcome in Updated and Canceled.
    /// </summary>
    public sealed class NextShellUpdateState : UpdateState
    {
        #region Constructors

        public NextShellUpdateState(ClientInfo client, ClientConnectionInfo connection)
        {
            this.Client = client;
            this.Connection = connection;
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
            var newState = base.GetNext(handled);
            // A null from the base is mapped to completion so that the state machine always
            // reaches a terminal state.
            if (newState == null)
            {
                newState = States.UpdateCompletedState.Instance.Initialize(this.Client, this.Connection);
            }
            return newState;
        }


        /// <summary>
        /// Handle Next Shell specific States
        /// </summary>
        /// <remarks>
        /// Updates Next Shell if available
        /// </remarks>
        /// <returns>true if successfull else false</returns>
        public override bool HandleStateActions()
        {
            // Must run before the comparison, which reads the static version info it fills.
            this.GetConfigsAndVersionInfos();

            // only update if Version Infos are different
            if (NextShellVersions.CurrentVersion != NextShellVersions.NewVersion)
            {
                var updated = this.UpdateNextShell();
                if (updated != null)
                {
                    // Update was succcsss?
                    this.Updated = updated == true;
                    this.Canceled = !this.Updated;
                }
                else
                {
                    this.Canceled = true;
                    return false;
                }
            }

            // Returns false even after a successful update. GetNext then moves to completion
            // through the "!handled" path.
            return false;
        }

        #endregion
    }
}
