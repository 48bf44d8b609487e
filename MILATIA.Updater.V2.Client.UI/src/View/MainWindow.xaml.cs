using System.Windows;
using MILATIA.Updater.V2.Client.UI.ViewModel;

namespace MILATIA.Updater.V2.Client.UI.View
{
    /// <summary>
    /// The updater's window: the applications being updated, the details of the one selected and the
    /// wait display.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constructors

        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += this.MainWindow_Loaded;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Runs the view model's commands in the order of a run: the updater client's own update, the
        /// service's update, the service's restart (which ends a SelfUpdateOnly run), then the update
        /// of the given clients. The commands that need a client config are null in SelfUpdateOnly
        /// mode. When no config asks for a UI, the window is hidden first.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel viewModel = (MainWindowViewModel)this.DataContext;
            if (!viewModel.IsUiVisible)
            {
                this.Hide();
            }

            viewModel.CheckClientUpdateCommand?.Execute(null);
            viewModel.CheckServiceUpdateCommand.Execute(null);
            viewModel.RestartUpdaterServiceCommand.Execute(null);
            viewModel.LoadedCommand?.Execute(null);
        }

        #endregion Methods
    }
}
