namespace Next.Shell.ViewModel.Update.States
{
    using System;

    using TM.NutShell.Updater.Update.Data;
    using TM.NutShell.Updater.Update.Interfaces;

    /// <summary>
    /// Terminal state for a finished update, held as a single shared instance.
    /// </summary>
    public sealed class UpdateCompletedState : UpdaterStateAbstract
    {
        #region Private Constructors

        private UpdateCompletedState()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>Die Instanz dieser Klasse </summary>
        public static UpdateCompletedState Instance => InstanceValue.Value;


        private static readonly Lazy<UpdateCompletedState> InstanceValue = new(() =>
        {
            return new UpdateCompletedState();
        });

        #endregion //Public properties

        #region Public Methods

        /// <summary>
        /// Setzt Client- und Verbindungsinformationen der Instanz
        /// </summary>
        /// <param name="client">Enthält die Clientinformationen</param>
        /// <param name="connection">Enthält die Verbindungsinformationen</param>
        /// <returns>Diese Instanz</returns>
        public IUpdaterState Initialize(ClientInfo client, ClientConnectionInfo connection)
        {
            // Each call replaces the shared instance's data, so only the most recent caller's info
            // is kept.
            Instance.Client = client;

            Instance.Connection = connection;

            return Instance;
        }

        /// <summary>
        /// Gibt den neuen Status zurück
        /// </summary>
        public override IUpdaterState GetNext(bool handled)
        {
            // Returns itself so that the loop in Update stops here.
            return this;
        }

        /// <summary>
        /// Versucht diesen Status auszuführen
        /// </summary>
        public override bool HandleStateActions()
        {
            return true;
        }

        #endregion
    }
}
