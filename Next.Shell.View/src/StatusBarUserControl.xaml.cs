namespace Next.Shell.View
{
    /// <summary>
    /// The main window's status bar: the active start arguments, the new-version notice that starts
    /// the forced update, and the shell's version.
    /// </summary>
    public partial class StatusBarUserControl
    {
        #region constructors

        public StatusBarUserControl()
        {
            InitializeComponent();
        }
        #endregion constructors
    }
}
