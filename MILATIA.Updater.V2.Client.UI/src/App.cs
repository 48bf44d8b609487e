using System;
using System.Windows;
using MILATIA.Updater.V2.Client.UI.Helpers;
using MILATIA.Updater.V2.Client.UI.Interfaces;
using MILATIA.Updater.V2.Client.UI.View;
using MILATIA.Updater.V2.Client.UI.ViewModel;
using MILATIA.Updater.V2.Client.UI.ViewModel.Message;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;

namespace MILATIA.Updater.V2.Client.UI
{
    /// <summary>
    /// The updater client. Started as AccessLogic.StartUpdater starts it: the start type as a number,
    /// then the folders of the client configs to update (MILATIA.Updater.V2.Client.UI.exe 1 "folder" ...).
    /// </summary>
    public class App : Application
    {
        #region Methods

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        /// <summary>
        /// Registers the views of the view models and opens the main window. MainWindowViewModel reads
        /// the command line; when it fails it shows the error and shuts the application down, and no
        /// window is opened.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            IViewService viewService = new ViewService();
            viewService.RegisterView(typeof(MainWindow), typeof(MainWindowViewModel));
            viewService.RegisterView(typeof(ConfirmationDialog), typeof(ConfirmationDialogViewModel));
            viewService.RegisterView(typeof(MessageWindow), typeof(MessageViewModel));
            ServiceManager.RegisterService<IViewService>(viewService);

            MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
            if (!this.Dispatcher.HasShutdownStarted)
            {
                viewService.OpenWindow(mainWindowViewModel);
            }
        }

        #endregion Methods
    }
}
