namespace Next.Shell.ViewModel.Update.States
{
    using TM.NutShell.Updater.Update.Data;
    using TM.NutShell.Updater.Update.Interfaces;

    /// <summary>
    /// Forced variant of the Next Shell update step; its logic mirrors NextShellUpdateState.
    /// </summary>
    public class ForcedNextShellUpdateState : UpdateState
    {
        #region Constructors

        public ForcedNextShellUpdateState(ClientInfo client, ClientConnectionInfo connection)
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
            // null from the base means handled but neither cancelled nor updated; that case also
            // ends in completion, so the loop cannot repeat this state.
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
            // Refreshes NextShellVersions before comparing, because the values are static and
            // shared between states.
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
                    // A null result from UpdateNextShell is treated as a cancellation.
                    this.Canceled = true;
                    return false;
                }
            }

            // Always false, so GetNext moves to completion unless Canceled was set.
            return false;
        }

        #endregion
    }
}
