namespace Next.Shell.ViewModel.Update.States
{
    using TM.NutShell.Updater.Update.Data;
    using TM.NutShell.Updater.Update.Interfaces;

    /// <summary>
    /// Base for the update steps. Subclasses set Updated and Canceled, and GetNext maps them to a
    /// terminal state.
    /// </summary>
    public class UpdateState : UpdaterStateAbstract
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether Update was successful.
        /// </summary>
        public bool Updated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Update was canceled (i.e. Rights or BackupPath are missing.)
        /// </summary>
        public bool Canceled { get; set; }

        #endregion //Public properties

        #region Public Methods

        /// <summary>
        /// Determines if the execution of the next step is successfull.
        /// </summary>
        /// <param name="handled">true if action was successfull</param>
        /// <returns>IUpadtableUpdaterState</returns>
        public override IUpdaterState GetNext(bool handled)
        {
            // Cancellation is checked first, so it wins over Updated when both are set.
            if (this.Canceled)
            {
                return CanceledState.Instance.Initialize(this.Client, this.Connection);
            }

            if (!handled || this.Updated)
            {
                return UpdateCompletedState.Instance.Initialize(this.Client, this.Connection);
            }

            // null tells subclasses to choose the successor themselves.
            return null;
        }

        /// <summary>
        /// Handled die aktuellen Aktiobne, wenn notwendig
        /// </summary>
        /// <returns>Ergebnis der Aktion</returns>
        public override bool HandleStateActions()
        {
            // nothing to do on base level
            return true;
        }

        #endregion
    }
}
