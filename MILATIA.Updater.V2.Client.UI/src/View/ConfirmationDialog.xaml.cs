using System.Windows;

namespace MILATIA.Updater.V2.Client.UI.View
{
    /// <summary>
    /// Asks whether the running applications listed may be closed for the update.
    /// </summary>
    public partial class ConfirmationDialog : Window
    {
        public ConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
