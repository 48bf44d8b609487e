using System.Windows.Controls;
using MILATIA.Updater.V2.Client.UI.ViewModel;

namespace MILATIA.Updater.V2.Client.UI.WPFControls.Progress
{
    /// <summary>
    /// The applications of the update with their state; selecting one shows its details.
    /// </summary>
    public partial class ProgressUserControl : UserControl
    {
        public ProgressUserControl()
        {
            InitializeComponent();
        }

        private void InfoListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as ProgressUserControlViewModel)?.SelectedInfoChangedCommand.Execute(this.InfoListBox.SelectedItem);
        }
    }
}
