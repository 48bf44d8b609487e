namespace Next.Shell.ViewModel.Update.States
{
    using System;
    using TM.NutShell.Updater.Update.Data;
    using TM.NutShell.Updater.Update.Interfaces;

    /// <summary>
    /// Terminal state for a cancelled update. It is a single shared instance that carries the last
    /// client and connection info.
    /// </summary>
    public class CanceledState : UpdaterStateAbstract
    {
        #region Protected Constructors

        protected CanceledState()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>Die Instanz dieser Klasse </summary>
        public static CanceledState Instance => InstanceValue.Value;


        private static readonly Lazy<CanceledState> InstanceValue = new(() =>
        {
            return new CanceledState();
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
            // Writes to the shared instance, so each call overwrites the data of any earlier
            // cancellation.
            Instance.Client = client;

            Instance.Connection = connection;

            return Instance;
        }

        /// <summary>
        /// Gibt den neuen Status zurück
        /// </summary>
        public override IUpdaterState GetNext(bool handled)
        {
            // Returns itself so that the state machine stays terminal.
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
