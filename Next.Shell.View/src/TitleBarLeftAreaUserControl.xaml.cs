namespace Next.Shell.View
{
    /// <summary>
    /// The left of the main window's title bar: the shell's name and its menu commands.
    /// </summary>
    public partial class TitleBarLeftAreaUserControl
    {
        #region constructors

        public TitleBarLeftAreaUserControl()
        {
            InitializeComponent();
        }
        #endregion constructors
    }
}
