namespace Next.Shell.View
{
    /// <summary>
    /// The login page: in a catalogue's tab while it is logged out, and in the login window.
    /// </summary>
    public partial class LoginUserControl
    {
        #region constructors

        public LoginUserControl()
        {
            InitializeComponent();
        }
        #endregion constructors
    }
}
