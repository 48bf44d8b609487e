using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View
{
    /// <summary>
    /// A message with the buttons its view model shows; closing it from the title bar leaves the result unspecified.
    /// </summary>
    public partial class MessageWindow
    {
        #region constructors

        public MessageWindow() : base(EWindowStateChangeOrigin.Message, false, false)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Visible);
        }
        #endregion constructors
    }
}
