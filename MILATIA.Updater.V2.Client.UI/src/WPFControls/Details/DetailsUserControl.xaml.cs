using System.Windows.Controls;

namespace MILATIA.Updater.V2.Client.UI.WPFControls.Details
{
    /// <summary>
    /// The files of the selected application with their state.
    /// </summary>
    public partial class DetailsUserControl : UserControl
    {
        public DetailsUserControl()
        {
            InitializeComponent();
        }
    }
}
