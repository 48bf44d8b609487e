namespace Next.Shell.View.Settings.UserControls
{
    /// <summary>
    /// A catalogue's page of the settings window: its login data, system, auto-login and DMS.
    /// </summary>
    public partial class CatalogSettingsUserControl
    {
        #region constructors

        public CatalogSettingsUserControl()
        {
            InitializeComponent();
        }
        #endregion constructors
    }
}
