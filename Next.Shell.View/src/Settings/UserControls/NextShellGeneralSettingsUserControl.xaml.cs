namespace Next.Shell.View.Settings.UserControls
{
    /// <summary>
    /// The general page of the settings window.
    /// </summary>
    public partial class NextShellGeneralSettingsUserControl
    {
        #region constructors

        public NextShellGeneralSettingsUserControl()
        {
            InitializeComponent();
        }
        #endregion constructors
    }
}
