/*
 * Drives the updater window from start to exit. The constructor reads the command line, with the
 * start type in argument 1 and config paths from argument 2 on, then builds a container
 * ClientConfig and wires up the commands and two background workers. When the view's loaded
 * command runs, open applications are looked up, optionally confirmed and shut down on one worker.
 * The update then runs on the other worker, which restarts the applications and ends the process.
 * Progress from the shared static logic object reaches the view through events that set the wait
 * text, the loading flag and the progress and details child view models, with UI work marshalled
 * onto the dispatcher.
 */
using MILATIA.Updater.V2.Access.Constants;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Client.Logic;
using MILATIA.Updater.V2.Client.UI.Helpers;
using MILATIA.Updater.V2.Client.UI.Interfaces;
using MILATIA.Updater.V2.Client.UI.Language;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.DataType.EventArgs;
using MILATIA.Updater.V2.Common.DataType.Interfaces;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper.Command;
using MILATIA.Updater.V2.Common.Helper.Logging;
using MILATIA.Updater.V2.Client.UI.WPFControls.WaitControl;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using MILATIA.Updater.V2.Client.UI.WPFControls.Progress;
using MILATIA.Updater.V2.Client.UI.ViewModel.Message;
using MILATIA.Updater.V2.Client.UI.WPFControls.Details;

namespace MILATIA.Updater.V2.Client.UI.ViewModel
{
  /// <summary>
  /// A single instance is exposed through MainWindowInstance, which the constructor sets before
  /// anything else can fail.
  /// </summary>
  public class MainWindowViewModel : ViewModelBase
  {
    #region Fields

    /// <summary>
    /// Static, so it is shared by every instance. It is created in InitData and used by every
    /// command and worker handler afterwards, and it stays null if InitData throws before creating
    /// it.
    /// </summary>
    private static IUpdaterClientLogic updaterClientLogic;

    private string detailsRowHeight;
    private string waitControlCustomText = string.Empty;
    private DetailsUserControlViewModel detailsUserControlViewModel;
    private bool isExpanded;
    private bool isExpanderVisible;
    private short languageID;
    /// <summary>
    /// Row height saved when the expander collapses and restored when it expands. It is null until
    /// the first collapse, in which case expanding uses "*".
    /// </summary>
    private string oldDetailsHeight;
    private ProgressUserControlViewModel progressUserControlViewModel;
    private bool showLoading;
    private BackgroundWorker shutdownApplicationBackgroudWorker;
    private List<ShutdownApplicationInformation> shutdownApplications;
    private BackgroundWorker updateBackgroundWorker;
    /// <summary>
    /// Parsed from the second command-line argument. It decides which commands exist and which
    /// update paths run.
    /// </summary>
    private EUpdaterStartType updaterStartType;
    private bool isUiVisible;
    /// <summary>
    /// Written by the shutdown worker's DoWork on its own thread and read in RunWorkerCompleted. It
    /// stays null if ShutdownApplications threw.
    /// </summary>
    private ClosedProcessInformation closedProcessInformation;

    #endregion Fields

    #region Constructors

    public MainWindowViewModel()
    {
      // Set before InitData so HandleException shows its dialog if initialisation fails.
      // LoadConfigFile may turn it off afterwards.
      IsUiVisible = true;

      MainWindowInstance = this;
      ShowLoading = true;

      // On failure the error is logged and shown, argument errors also log the raw command line,
      // and shutdown is requested. Shutdown does not leave the constructor, so the commands and
      // workers below are still created.
      try
      {
        InitData();
      }
      catch (Exception ex)
      {
        HandleException(ex);
        if (ex is ArgumentException)
        {
          LoggingManager.LogCommandLineArgumens(Environment.GetCommandLineArgs(), EParameter.ClientApplicationID);
        }
        Application.Current.Shutdown();
      }
      this.CheckServiceUpdateCommand = new RelayCommand(CheckServiceUpdateCommandExecute);
      this.RestartUpdaterServiceCommand = new RelayCommand(this.RestartUpdaterService);
      // In SelfUpdateOnly mode LoadedCommand stays null, so the shutdown-and-update flow it starts
      // is never entered. Only the service commands are created.
      if (this.updaterStartType != EUpdaterStartType.SelfUpdateOnly)
      {
        this.CheckClientUpdateCommand = new RelayCommand(CheckClientUpdateCommandExecute);
        this.LoadedCommand = new RelayCommand(LoadedCommandExecute);
      }

      this.updateBackgroundWorker = new BackgroundWorker();
      this.updateBackgroundWorker.DoWork += UpdateBackgroundWorker_DoWork;

      this.shutdownApplicationBackgroudWorker = new BackgroundWorker();
      this.shutdownApplicationBackgroudWorker.DoWork += ShutdownApplicationBackgroudWorker_DoWork;
      this.shutdownApplicationBackgroudWorker.RunWorkerCompleted += ShutdownApplicationBackgroudWorker_RunWorkerCompleted;

      // The details row stays hidden until a download entry is selected.
      this.DetailsRowHeight = "0";
    }

    #endregion Constructors

    #region Properties

    public static MainWindowViewModel MainWindowInstance { get; set; }
    public RelayCommand CheckClientUpdateCommand { get; set; }
    public RelayCommand CheckServiceUpdateCommand { get; set; }

    public string DetailsRowHeight
    {
      get
      {
        return this.detailsRowHeight;
      }

      set
      {
        this.detailsRowHeight = value;
        RaisePropertyChanged(nameof(this.DetailsRowHeight));
      }
    }

    public DetailsUserControlViewModel DetailsUserControlViewModel
    {
      get
      {
        return this.detailsUserControlViewModel;
      }

      set
      {
        this.detailsUserControlViewModel = value;

        RaisePropertyChanged(nameof(this.DetailsUserControlViewModel));
      }
    }

    public bool IsExpanded
    {
      get
      {
        return this.isExpanded;
      }

      set
      {
        this.isExpanded = value;

        // Example: the first expand gives "*". Collapsing then saves "*" and sets "30", and
        // expanding again restores "*". While the expander is hidden the row is set to "0"
        // whatever value is assigned.
        if (this.IsExpanderVisible)
        {
          if (value)
          {
            this.DetailsRowHeight = this.oldDetailsHeight == null ? "*" : this.oldDetailsHeight;
          }
          else
          {
            this.oldDetailsHeight = this.DetailsRowHeight;
            this.DetailsRowHeight = "30";
          }
        }
        else
        {
          this.DetailsRowHeight = "0";
        }

        RaisePropertyChanged(nameof(this.IsExpanded));
      }
    }

    public bool IsExpanderVisible
    {
      get
      {
        return this.isExpanderVisible;
      }
      set
      {
        this.isExpanderVisible = value;

        RaisePropertyChanged(nameof(this.IsExpanderVisible));
      }
    }

    public RelayCommand LoadedCommand { get; set; }

    public ProgressUserControlViewModel ProgressUserControlViewModel
    {
      get
      {
        return this.progressUserControlViewModel;
      }

      set
      {
        this.progressUserControlViewModel = value;

        RaisePropertyChanged(nameof(this.ProgressUserControlViewModel));
      }
    }

    public RelayCommand RestartUpdaterServiceCommand { get; set; }

    public bool ShowLoading
    {
      get
      {
        return this.showLoading;
      }

      set
      {
        this.showLoading = value;
        RaisePropertyChanged(nameof(this.ShowLoading));
      }
    }

    public string WaitControlCustomText
    {
      get
      {
        return this.waitControlCustomText;
      }

      set
      {
        this.waitControlCustomText = value;
        RaisePropertyChanged(nameof(this.WaitControlCustomText));
      }
    }

    public bool IsUiVisible
    {
      get
      {
        return this.isUiVisible;
      }

      set
      {
        this.isUiVisible = value;
        RaisePropertyChanged(nameof(this.IsUiVisible));
      }
    }

    /// <summary>
    /// The container config built by LoadConfigFile. It stays null in SelfUpdateOnly mode, because
    /// LoadConfigFile is not called then.
    /// </summary>
    public ClientConfig ClientConfig { get; private set; }

    #endregion Properties

    #region Commands

    /// <summary>
    /// Releases both workers only on explicit disposal. Nulling them makes a second call skip them.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        if (this.shutdownApplicationBackgroudWorker != null)
        {
          this.shutdownApplicationBackgroudWorker.Dispose();
          this.shutdownApplicationBackgroudWorker = null;
        }
        if (this.updateBackgroundWorker != null)
        {
          this.updateBackgroundWorker.Dispose();
          this.updateBackgroundWorker = null;
        }
      }
    }

    private void CheckClientUpdateCommandExecute()
    {
      // ClientUpdateOnly runs, including those mapped from StartInConsoleMode_CheckNew in
      // InitData, skip the client and service checks.
      if (this.updaterStartType == EUpdaterStartType.ClientUpdateOnly)
      {
        return;
      }

      ClientConfig serverClientConfig;
      string errorMessage;

      string[] commandLineArgs = Environment.GetCommandLineArgs();

      // The errorMessage from the check is passed on to RunClientUpdate rather than shown here.
      var updateAvailable = updaterClientLogic.CheckClientVersion(this.ClientConfig, commandLineArgs, out serverClientConfig, out errorMessage);
      if (updateAvailable)
      {
        updaterClientLogic.RunClientUpdate(serverClientConfig, errorMessage);
      }
    }

    private void CheckServiceUpdateCommandExecute()
    {
      if (this.updaterStartType == EUpdaterStartType.ClientUpdateOnly)
      {
        return;
      }
      ClientConfig serverClientConfig;
      string errorMessage;
      // The same flow as the client check, but without the command line. The service version is
      // compared and the update is run through the logic.
      var updateAvailable = updaterClientLogic.CheckServiceVersion(this.ClientConfig, out serverClientConfig, out errorMessage);
      if (updateAvailable)
      {
        updaterClientLogic.RunServiceUpdate(serverClientConfig, errorMessage);
      }
    }

    /// <summary>
    /// Runs synchronously on the dispatcher so worker threads can call it. It always logs locally
    /// and opens an error dialog only when the UI is visible. It does not end the application, so
    /// each caller decides what follows.
    /// </summary>
    private void HandleException(Exception ex)
    {
      Application.Current.Dispatcher.Invoke(() =>
           {
             LoggingManager.LogMessageLocal(
                 LogMessageType.Error,
                 EParameter.ClientApplicationID,
                 ex);

             if (IsUiVisible)
             {
               MessageViewModel vm = new MessageViewModel(
                 LanguageManager.Translate(17, "Updater"),
                 LanguageManager.Translate(18,
                     "An error occurred during the update. The\u00A0application\u00A0will\u00A0close."),
                 ex.ToString(),
                 WPFMessageBoxButtons.OK,
                 WPFMessageBoxImage.Error);

               var viewService = ServiceManager.GetService<IViewService>();
               viewService.OpenDialog(vm);
             }
           });
    }

    private void InitData()
    {
      // Translations are loaded first so the error texts below can already be translated.
      LanguageManager.LoadTranslations(AppDomain.CurrentDomain.BaseDirectory);

      string[] commandLineArgs = Environment.GetCommandLineArgs();
      // Argument 0 is the executable path, argument 1 is the numeric start type, and config paths
      // follow from argument 2.
      if (commandLineArgs.Length < 1)
      {
        throw new ArgumentNullException("commandLineArgs");
      }
      if (commandLineArgs.Length < 2)
      {
        throw new ArgumentException(LanguageManager.Translate(26, "Invalid command line arguments."));
      }

      int updaterStartType;
      // Any integer parses. A value matching no EUpdaterStartType member is cast and kept as it
      // is.
      if (int.TryParse(commandLineArgs[1], out updaterStartType))
      {
        this.updaterStartType = (EUpdaterStartType)updaterStartType;
        // RunServiceUpdate's start: the given (the service's) config is updated as in
        // ClientUpdateOnly, without the client's and the service's checks, and the client ends.
        if (this.updaterStartType == EUpdaterStartType.StartInConsoleMode_CheckNew)
        {
          this.updaterStartType = EUpdaterStartType.ClientUpdateOnly;
        }
      }
      else
      {
        throw new ArgumentException(LanguageManager.Translate(27, "Invalid updater start type."),
                                    "commandLineArgs");
      }

      // The backup-compression handler is attached before any update, so it covers the later run.
      updaterClientLogic = new UpdaterClientLogic();
      updaterClientLogic.CompressBackupStarted += UpdaterClientLogic_CompressBackupStarted;

      if (this.updaterStartType != EUpdaterStartType.SelfUpdateOnly)
      {
        LoadConfigFile(commandLineArgs);
        // LoadConfigFile always builds a container, so the language comes from the first child.
        // With no config arguments ChildClients is empty, and indexing it throws an
        // ArgumentOutOfRangeException, which the constructor treats as an argument error.
        if (ClientConfig.ContainerConfig)
        {
          this.languageID = ClientConfig.ChildClients[0].LanguageID;
        }
        else
        {
          this.languageID = ClientConfig.LanguageID;
        }

        LanguageManager.LoadCurrentTranslation(this.languageID);
      }

      // Created in every mode, so the progress view has a view model even in SelfUpdateOnly mode.
      ProgressUserControlViewModel = new ProgressUserControlViewModel();
    }

    /// <summary>
    /// Each argument from index 2 on is a config path loaded by the logic, and each becomes a child
    /// of one container. Example: arguments [exe, type, a, b] give two children, a and b.
    /// </summary>
    private void LoadConfigFile(string[] commandLineArgs)
    {
      List<ClientConfig> clientConfigs = new List<ClientConfig>();
      for (short i = 2; i < commandLineArgs.Length; i++)
      {
        clientConfigs.Add(updaterClientLogic.GetClientConfig(commandLineArgs[i]));
      }

      this.ClientConfig = new ClientConfig
      {
        ContainerConfig = true,
        ChildClients = clientConfigs,
      };

      // The window is shown if any child asks for UI. With no children Any returns false, so the
      // UI stays hidden.
      IsUiVisible = this.ClientConfig.ChildClients.Any(x => (x.ShowUI));
    }

    /// <summary>
    /// async void so the lookup of open applications does not block the UI thread. Execution
    /// resumes on the UI thread after the await.
    /// </summary>
    private async void LoadedCommandExecute()
    {
      this.ShowLoading = true;
      this.WaitControlCustomText = LanguageManager.Translate(23, "Looking for open applications");
      var applicationShutdownConfirmation = new ConfirmationDialogViewModel();

      try
      {
        this.shutdownApplications = await updaterClientLogic.GetShutdownApplicationInformations(this.ClientConfig);
      }
      catch (Exception ex)
      {
        LoggingManager.LogMessageLocal(
            LogMessageType.Error,
            EParameter.ClientApplicationID,
            ex);

        // Without a UI nobody can answer, so the run stops here. With a UI the user is warned, and
        // the code below then starts the update directly, because the list is still unset.
        if (!this.IsUiVisible)
        {
          Application.Current.Shutdown();
          return;
        }

        string errorText =
           LanguageManager.Translate(28,
                               "There was an error closing the application you are trying to update. Please make sure it's closed before continuing.");

        MessageViewModel vm = new MessageViewModel(
          LanguageManager.Translate(17, "Updater"),
          errorText,
          ex.ToString(),
          WPFMessageBoxButtons.OK,
          WPFMessageBoxImage.Alert);

        var viewService = ServiceManager.GetService<IViewService>();
        viewService.OpenDialog(vm);
      }

      // A null or empty list means nothing needs closing, so the update starts directly.
      if (this.shutdownApplications != null && this.shutdownApplications.Count > 0)
      {
        OpenConfirmationDialog(applicationShutdownConfirmation);
      }
      else
      {
        StartUpdate();
      }
    }

    private void OpenConfirmationDialog(ConfirmationDialogViewModel applicationShutdownConfirmation)
    {
      applicationShutdownConfirmation.ShutdownApplications = new List<ShutdownApplicationInformation>();
      // Each application is added once per process ID. Example: one application with two processes
      // gives two entries, which opens the dialog.
      for (int i = 0; i < this.shutdownApplications.Count; i++)
      {
        for (int ii = 0; ii < this.shutdownApplications[i].ProcessIds.Count; ii++)
        {
          applicationShutdownConfirmation.ShutdownApplications.Add(this.shutdownApplications[i]);
        }
      }

      // The dialog opens only for more than one entry. A single entry is shut down without asking.
      if (applicationShutdownConfirmation.ShutdownApplications.Count > 1)
      {
        var viewService = ServiceManager.GetService<IViewService>();
        viewService.OpenDialogInParent(applicationShutdownConfirmation, this);
      }

      // Shutdown proceeds on the worker if the user confirmed or there was exactly one entry.
      // Otherwise the application ends without updating.
      if (applicationShutdownConfirmation.Result ||
          applicationShutdownConfirmation.ShutdownApplications.Count == 1)
      {
        this.shutdownApplicationBackgroudWorker.RunWorkerAsync();
      }
      else
      {
        Application.Current.Shutdown();
      }
    }

    private void ProgressUserControlViewModel_SelectedDataDownloadInformationChangedEvent(object sender, EventArgs.SelectedDataDownloadInformationChangedEventArgs e)
    {
      // Showing and then expanding the details row sets its height through IsExpanded, giving "*"
      // or the saved height.
      this.IsExpanderVisible = true;
      this.IsExpanded = true;
      this.DetailsUserControlViewModel = new DetailsUserControlViewModel();
      // The run adds details on its worker thread; the view then reads them under the collection's lock.
      BindingOperations.EnableCollectionSynchronization(e.SelectedDataDownloadInformation.Details, e.SelectedDataDownloadInformation.Details.SyncLock);
      this.DetailsUserControlViewModel.DetailsList = e.SelectedDataDownloadInformation.Details;
    }

    private void RestartUpdaterService()
    {
      if (this.updaterStartType == EUpdaterStartType.ClientUpdateOnly)
      {
        return;
      }

      // SelfUpdateOnly is the only mode in which the process exits right after the restart.
      bool fromSelfUpdateOnlyMode = this.updaterStartType == EUpdaterStartType.SelfUpdateOnly;
      updaterClientLogic.RestartUpdaterService(fromSelfUpdateOnlyMode);

      if (fromSelfUpdateOnlyMode)
      {
        /*
         * In selfUpdateOnlyMode, the update is not started.
         * After the service restart, everything is done and the application can immediately exit.
         */
        Environment.Exit(0);
      }
    }

    private void ShutdownApplicationBackgroudWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      // Invoke waits until the text is set on the UI thread before the shutdown call starts.
      Application.Current.Dispatcher.Invoke(() =>
      {
        this.WaitControlCustomText = LanguageManager.Translate(19, "Closing applications");
      }, System.Windows.Threading.DispatcherPriority.Send);

      try
      {
        this.closedProcessInformation = updaterClientLogic.ShutdownApplications(this.shutdownApplications);
      }
      catch (Exception ex)
      {
        // Errors are shown but not rethrown, which leaves closedProcessInformation null. The
        // completion handler treats null as a failure.
        this.HandleException(ex);
      }
    }

    private void ShutdownApplicationBackgroudWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // A null result, or either of the two checked conditions, only adds a warning dialog. The
      // update starts afterwards in every case.
      if (this.closedProcessInformation == null ||
          this.closedProcessInformation.IsOpenProcessesEmpty() ||
          this.closedProcessInformation.HasFailedToCloseProcesses())
      {
        string errorText =
            LanguageManager.Translate(28,
                                "There was an error closing the application you are trying to update. Please make sure it's closed before continuing.");

        MessageViewModel vm = new MessageViewModel(
          LanguageManager.Translate(17, "Updater"),
          errorText,
          string.Empty,
          WPFMessageBoxButtons.OK,
          WPFMessageBoxImage.Alert);

        var viewService = ServiceManager.GetService<IViewService>();
        viewService.OpenDialog(vm);
      }
      this.StartUpdate();
    }

    private void StartUpdate()
    {
      // Invoke puts the text change on the dispatcher whichever thread calls this method.
      Application.Current.Dispatcher.Invoke(() =>
      {
        this.WaitControlCustomText = LanguageManager.Translate(20, "Download update information");
      }, System.Windows.Threading.DispatcherPriority.Send);
      this.IsExpanderVisible = false;

      updaterClientLogic.PrepareUpdateCompletedEvent += UpdaterClientLogic_PrepareUpdateCompletedEvent;
      updaterClientLogic.DownloadInformationsCollectedEvent += this.UpdaterClientLogic_DownloadInformationsCollectedEvent;
      // Only RunAll and ClientUpdateOnly start the update worker. ServiceUpdateOnly throws, and
      // any other start type does nothing here.
      if (this.updaterStartType == EUpdaterStartType.RunAll ||
          this.updaterStartType == EUpdaterStartType.ClientUpdateOnly)
      {
        this.updateBackgroundWorker.RunWorkerAsync();
      }
      else if (this.updaterStartType == EUpdaterStartType.ServiceUpdateOnly)
      {
        throw new NotImplementedException();
      }
    }

    private void UpdateBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        // Reset before the update, so the status written below reflects this run.
        UpdateResultWriter.ResetUpdateStatus();
        var result = updaterClientLogic.Update(this.ClientConfig);

        // Any result other than a successful update or none being available records an error
        // status, including the disk-space case below.
        if (result != EUpdateResult.Successful && result != EUpdateResult.NoUpdateAvailable)
          UpdateResultWriter.WriteErrorUpdateStatus();

        // The disk-space case is logged and, with a UI, shown on the dispatcher. The applications
        // are still restarted afterwards.
        if (result == EUpdateResult.NoFreeSpait)
        {
          string errorMessage = LanguageManager.Translate(25, "Not Enough Disk Space. Update Aborted.");
          LoggingManager.LogMessageLocal(
            LogMessageType.Error,
            EParameter.ClientApplicationID,
            new IOException(errorMessage));

          if (this.IsUiVisible)
          {
            Application.Current.Dispatcher.Invoke(() =>
            {
              // Not Enough Disk Space !
              MessageViewModel vm = new MessageViewModel(
                  LanguageManager.Translate(17, "Updater"),
                  errorMessage,
                  string.Empty,
                  WPFMessageBoxButtons.OK,
                  WPFMessageBoxImage.Error);

              var viewService = ServiceManager.GetService<IViewService>();
              viewService.OpenDialog(vm);
            });
          }
        }

        // Restart runs for every result that did not throw, including failed updates.
        updaterClientLogic.RestartApplications(this.ClientConfig);
      }
      catch (Exception ex)
      {
        this.HandleException(ex);
      }

      // The process ends here whether the update succeeded, failed or threw. No completion handler
      // is subscribed for this worker.
      Environment.Exit(0);
    }

    private void UpdaterClientLogic_DownloadInformationsCollectedEvent(object sender, DownloadInformationsCollectedEventArgs e)
    {
      // Called from the logic's thread. The loading flag is set directly, while the progress list
      // is filled on the dispatcher.
      this.ShowLoading = false;
      Application.Current.Dispatcher.Invoke(() =>
      {
        this.ProgressUserControlViewModel.Init(e.DataDownloadInformation);
        // The selection handler is attached each time this event fires.
        this.ProgressUserControlViewModel.SelectedDataDownloadInformationChangedEvent += ProgressUserControlViewModel_SelectedDataDownloadInformationChangedEvent;
      });
    }

    private void UpdaterClientLogic_PrepareUpdateCompletedEvent(object sender, PrepareUpdateCompletedEventArgs e)
    {
    }

    private void UpdaterClientLogic_CompressBackupStarted(object sender, System.EventArgs e)
    {
      // The sender separates start from end. A ClientConfig sender shows the wait overlay with
      // that application's name, and any other sender clears it. Example: if no entry matches the
      // ApplicationID, the name is null and string.Format leaves the placeholder empty.
      if (sender is ClientConfig)
      {
        this.ShowLoading = true;
        var appName = this.ProgressUserControlViewModel.GetApplicationNameByID(
            (sender as ClientConfig).ApplicationID);

        var formatString = LanguageManager.Translate(24, "Compressing backup for {0}");
        this.WaitControlCustomText = string.Format(formatString, appName);
      }
      else
      {
        this.ShowLoading = false;
        this.WaitControlCustomText = string.Empty;
      }
    }

    #endregion Commands
  }
}
