/*
 * Acts as the view model of the main shell window. The constructor takes the system parameters and
 * subscribes to each catalog's status-bar event. For a non-ghost system it also builds one tab per
 * catalog in dictionary order, starts a control-file watcher and fills the shared update context.
 * The watcher's confirmation event runs OnControlFileConfirmationRequired, which asks the user
 * and, in a universal shell, stores the chosen catalog ids in catalogIdsForLoad. Its change event
 * runs OpenControlFile, which uses those ids to open the file in the chosen logged-in catalogs,
 * clears them, and raises AddressChanged per result. A ghost system instead gets a message dialog
 * followed by the settings window, whose closing may rebuild the watcher and refreshes the
 * status-bar arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MILATIA.WPF.Command;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Controls.CustomControls.TabControl.Structure;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using TM.NutShell.Common.ControlFile;
using TM.NutShell.Common.Core.Commands;
using TM.NutShell.Common.Core.Commands.Types;
using TM.NutShell.Common.Logging;
using TM.NutShell.Updater;
using Next.Shell.Common.Registry;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.ViewModel.Parameters;
using Next.Shell.ViewModel.Startup;
using Next.Shell.ViewModel.Update;
using MILATIA.WPF.Common;
using TM.NutShell.Common;
using Next.Shell.Common;
using Next.Shell.WebClient;
using MILATIA.Net;

namespace Next.Shell.ViewModel
{
    public class MainWindowDataContext : ViewModelBase
    {
        /// <summary>
        /// Source of the catalogs, arguments, settings, registry, logger and app manager used by
        /// the handlers below; assigned once in the constructor.
        /// </summary>
        private readonly MainSystemParameters mainSystem;
        #region ---- Events and delegates ----

        /// <summary>
        /// Raised by the settings command after its follow-up steps, also when one of those steps
        /// threw and was only logged.
        /// </summary>
        public event EventHandler SettingsWindowClosed;

        /// <summary>
        /// Event used to switch to the "MILATIA Update" tab and force the update
        /// </summary>
        public event EventHandler ForceUpdateRaised;

        /// <summary>
        /// Raised by OpenControlFile for each catalog that opened the control file, carrying the
        /// catalog, its login URL and the result of opening the file.
        /// </summary>
        public event EventHandler<CatalogAddressChangedEventArgs> AddressChanged;

        #endregion

        #region ---- Fields ----
        private bool showLoading;
        private bool newsButtonVisibility;
        private int selectedTabIndex;
        private bool showStatusBar;
        private string newVersionAvailable;
        private CustomTabItem selectedTab;
        private ObservableCollection<CustomTabItem> tabs;
        /// <summary>
        /// Catalog ids picked in the selection dialog of a universal shell; written on
        /// confirmation, then read and reset to null by OpenControlFile, which falls back to the
        /// first catalog while it is null.
        /// </summary>
        private IEnumerable<string> catalogIdsForLoad;
        private ObservableCollection<string> activeSystemArguments;
        #endregion
        
        #region ---- Constructor/Deconstructor ---
        
        public MainWindowDataContext(MainSystemParameters parameters)
        {
            mainSystem = parameters;

            // First() needs at least one catalog and throws on an empty dictionary; the window
            // title comes from the first entry.
            MainWindowHeader = mainSystem.Catalogs.Values.First().Info.SystemDisplayName;
            foreach (var catalog in mainSystem.Catalogs.Values)
            {
                // Subscribed for ghost systems too; the handler itself returns at once while the
                // status bar is hidden.
                catalog.UpdateStatusBar += Catalog_UpdateStatusBar;
            }

            NextShellVersion = AboutWindowDataContext.Version;
            // The status bar is shown only when startup arguments are active, and several handlers
            // below check this flag before rebuilding the argument list.
            ShowStatusBar = mainSystem.Arguments.ActiveArguments.Count != 0;

            if (!mainSystem.IsGhostSystem)
            {
                // Order of tabs is determined in the mainSystem.Catalogs dictionary
                Tabs = new ObservableCollection<CustomTabItem>(
                    mainSystem.Catalogs.Values.Select(
                        c => c.TabItem));

                // ShowStatusBar is already set, so this setter can fill ActiveSystemArguments at
                // once, using selectedTabIndex, which is still 0 here.
                SelectedTab = Tabs.First();
                // Loads a control file already present on disk right away, with the two name
                // options read from the general settings.
                CreateControlFileWatcher(loadControlFile: true, 
                                        isKdNameSwitched: mainSystem.SettingsController.Settings.GetSettings<GeneralSettings>().IsKdNameSwitched, 
                                        isDeleteNameCommaEnabled: mainSystem.SettingsController.Settings.GetSettings<GeneralSettings>().IsDeleteNameCommaEnabled);
            }

            // AppCommands
            ForceUpdateCommand = new RelayCommand(ExecuteForceUpdateCommand);
            OpenSettingsWindowCommand = new RelayCommand(ExecuteOpenSettingsWindowCommand);
            OpenAboutWindowCommand = new RelayCommand(ExecuteOpenAboutWindowCommand);
            OpenNewsWindowCommand = new RelayCommand(ExecuteOpenNewsWindowCommand);
            ExitCommand = new RelayCommand(ExecuteExitCommand);
            
            // The path is relative, so the news button depends on the release notes file lying in
            // the process's working directory.
            if(File.Exists("ReleaseNotes.nnt"))
            {
                newsButtonVisibility = true;
            }

            // A ghost system has no tabs and no watcher; the settings dialog is opened once the
            // message dialog call returns.
            if (mainSystem.IsGhostSystem)
            {
                // Open window with a message and settings window
                var messageWindowViewModel = new MessageWindowViewModel(
                    LanguageManager.Instance.GetTranslation(117),
                    true,
                    subject: LanguageManager.Instance.GetTranslation(118));
                
                ServiceManager.GetService<IViewService>().OpenDialogInParent(messageWindowViewModel, this);

                OpenSettingsWindowCommand.Execute(null);
            }
            else
            {
                // setup update items
                NextShellUpdateContext.Instance.SettingsController = mainSystem.SettingsController;
                // Updater id, application id and display name are all taken from the first catalog
                // in dictionary order.
                NextShellUpdateContext.Instance.NextShellUpdaterId = mainSystem.Catalogs.First().Value.Config?.UpdaterId;
                NextShellUpdateContext.Instance.NextShellApplicationId = mainSystem.Catalogs.First().Value.Config.ApplicationId;
                NextShellUpdateContext.Instance.NextShellSystemDisplayName = mainSystem.Catalogs.First().Value.Info.SystemDisplayName;

                // Discern if the version is the same
                if (NextShellUpdateContext.Instance.ExistsNewVersion())
                {
                    // The notice is stored already translated; the status-bar and settings
                    // handlers re-read it while it is non-empty so it follows the current
                    // language.
                    NewVersionAvailable = LanguageManager.Instance.GetTranslation(119);
                }
            }
        }


        #endregion


        #region ---- Properties ----

        public string NextShellVersion { get; }

        public string NewVersionAvailable
        {
            get => newVersionAvailable;
            set => SetPropertySafe(ref newVersionAvailable, value);
        }

        public bool ShowStatusBar
        {
            get => showStatusBar;
            set => SetPropertySafe(ref showStatusBar, value);
        }
        
        public bool NewsButtonVisibility
        {
            get => newsButtonVisibility;
            set => SetPropertySafe(ref newsButtonVisibility, value);
        }

        public ObservableCollection<string> ActiveSystemArguments
        {
            get => activeSystemArguments;
            set => SetPropertySafe(ref activeSystemArguments, value);
        }

        public bool ShowLoading
        {
            get => showLoading;
            set => SetPropertySafe(ref showLoading, value);
        }

        public int SelectedTabIndex
        {
            get => selectedTabIndex;
            set
            {
                // The tab is synced only when SetPropertySafe reports a change; the index must lie
                // within Tabs.
                var setSelectedTabProperty = SetPropertySafe(ref selectedTabIndex, value);
                if (setSelectedTabProperty)
                {
                    // Update tabs regardless of whether the control is activated or not
                    SelectedTab = Tabs[selectedTabIndex];
                }
            }
        }

        public CustomTabItem SelectedTab
        {
            get => selectedTab;
            set
            {
                var setTabProperty = SetPropertySafe(ref selectedTab, value);
                if (setTabProperty)
                {
                    if (ShowStatusBar)
                    {
                        // The catalog is picked by selectedTabIndex, which relies on Tabs having
                        // been built from mainSystem.Catalogs in the same order; for example,
                        // index 1 maps to the second catalog entry.
                        ActiveSystemArguments = mainSystem.Arguments.ToObservableCollection(LanguageManager.Instance, mainSystem.Catalogs.ElementAt(selectedTabIndex).Value.GetSystemAddresKey());
                    }
                }
            }
        }

        public ObservableCollection<CustomTabItem> Tabs
        {
            get => tabs;
            set => SetPropertySafe(ref tabs, value);
        }

        /// <summary>
        /// A universal shell lets the user pick several catalogs for one control file; other shells
        /// open it only in the first catalog.
        /// </summary>
        public bool IsUniversal => mainSystem.IsUniversalNextShell;

        #endregion

        #region ---- Commands ----

        public string MainWindowHeader { get; }


        public RelayCommand OpenSettingsWindowCommand { get; }

        /// <summary>
        /// Command used in NextShellUpdateContext to notify the upper-level NextShell to force update and call updater
        /// </summary>
        public RelayCommand ForceUpdateCommand { get; set; }
        public RelayCommand OpenAboutWindowCommand { get; }

        public RelayCommand OpenNewsWindowCommand { get; }

        public RelayCommand ExitCommand { get; }

        public RelayCommand TabControlLeave { get; }
        public RelayCommand TabControlEnter { get; }

        #endregion

        #region ---- Methods ----

        public void SetLoading(bool isLoading)
        {
            ShowLoading = isLoading;
        }

        /// <summary>
        /// Handles the watcher's confirmation request: it brings the window forward, asks a
        /// translated question, and sets e.IsConfirmed only for a Yes from the message dialog or an
        /// Ok from the catalog selection; otherwise the file is declined.
        /// </summary>
        public void OnControlFileConfirmationRequired(
            object sender,
            ControlFileWatcherConfirmationEventArgs e)
        {
            mainSystem.NextShellAppManager.BringIntoView();

            string questionMessage = LanguageManager.Instance.GetTranslation(59);
            MessageWindowViewModel messageWindowViewModel = null;
            CatalogSelectionWindowDataContext catalogSelectionWindowDataContext = null;
            if (IsUniversal)
            {
                // Open window giving the user the possibility to choose one or more catalogs
                catalogSelectionWindowDataContext = new CatalogSelectionWindowDataContext(mainSystem, questionMessage);
                
                // With no selectable catalogs no dialog opens, and the check below reads whatever
                // Result the selection view model holds without user input.
                bool isWindowReady = catalogSelectionWindowDataContext.CatalogSystems?.Count > 0;
                if (isWindowReady)
                {
                    ServiceManager.GetService<IViewService>().OpenDialogInParent(catalogSelectionWindowDataContext, this);
                }
            }
            else
            {
                // Show message window
                messageWindowViewModel = new MessageWindowViewModel(
                    questionMessage, isOkVisible: false, isYesVisible: true, isNoVisible: true);
                
                ServiceManager.GetService<IViewService>().OpenDialogInParent(messageWindowViewModel, this);
            }

            if ((messageWindowViewModel != null && messageWindowViewModel.Result == EMessageWindowResult.Yes) || // Single controlfile
                (catalogSelectionWindowDataContext != null && catalogSelectionWindowDataContext.Result == EMessageWindowResult.Ok)) // Universal controlfile
            {
                if (IsUniversal)
                {
                    // Kept for OpenControlFile, which opens the file only in these catalogs.
                    catalogIdsForLoad = catalogSelectionWindowDataContext.SelectedCatalogIds;
                }
                 
                // Brought forward again because a dialog was shown in between.
                mainSystem.NextShellAppManager.BringIntoView();
                e.IsConfirmed = true;
            }
        }

        /// <summary>
        /// Handles the watcher's change event as async void, so every exception has to be caught
        /// here because none reach the caller; the loading overlay stays on for the whole run and
        /// finally turns it off.
        /// </summary>
        public async void OpenControlFile(object sender, ControlFile controlFile)
        {
            try
            {
                ShowLoading = true;

                if (IsUniversal && catalogIdsForLoad != null)
                {
                    foreach (var catalogId in catalogIdsForLoad)
                    {
                        var singleCatalog = mainSystem.Catalogs[catalogId];
                        // Each catalog has its own try, so a failure is logged to that catalog's
                        // logger and the remaining catalogs are still opened.
                        try
                        {
                            // Catalogs where the user is not logged in are skipped without a
                            // message.
                            if (singleCatalog.IsLoggedIn())
                            {
                                AddressChanged?.Invoke(this, new CatalogAddressChangedEventArgs(singleCatalog, singleCatalog.LoginUrl, await singleCatalog.ServiceController.OpenControlFileAsync(controlFile)));
                            }
                        }
                        catch (Exception ex)
                        {
                            singleCatalog.Logger.Error(ex);
                        }
                    }
                    // Cleared so that a later change without a new confirmation falls back to the
                    // first catalog.
                    catalogIdsForLoad = null;
                }
                else
                {
                    // Non-universal shells, and universal ones without a stored selection, open
                    // the file only in the first catalog, with no login check.
                    var singleCatalog = mainSystem.Catalogs.Values.First();
                    AddressChanged?.Invoke(this, new CatalogAddressChangedEventArgs(singleCatalog, singleCatalog.LoginUrl, await singleCatalog.ServiceController.OpenControlFileAsync(controlFile)));
                }
            }
            catch (Exception e)
            {
                mainSystem.NextShellLogger.Error(e);
            }
            finally
            {
                ShowLoading = false;
            }
        }

        public void PluginsTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #region ---- Private Methods ----


        private void ExecuteOpenNewsWindowCommand()
        {
            try
            {
                var menuDataContext = new NewsWindowViewModel()
                {
                    IsHideNewsVisible = false
                };

                ServiceManager.GetService<IViewService>().OpenDialogInParent(menuDataContext);
            }
            catch (Exception ex)
            {
                mainSystem.NextShellLogger.Error(ex);
            }
        }

        /// <summary>
        /// Rebuilds the status-bar arguments for the catalog that raised the event, which need not
        /// be the selected tab.
        /// </summary>
        private void Catalog_UpdateStatusBar(object sender, EventArgs e)
        {
            if (!ShowStatusBar)
            {
                return;
            }

            // The sender is cast directly, so this event must be raised by a CatalogSystem; any
            // other sender throws InvalidCastException.
            var catalogSystem = (CatalogSystem)sender;
            ActiveSystemArguments = mainSystem.Arguments.ToObservableCollection(LanguageManager.Instance, catalogSystem.GetSystemAddresKey());
            // Re-read only when a notice is shown, so an empty value meaning no new version stays
            // empty.
            if (!String.IsNullOrEmpty(NewVersionAvailable))
            {
                NewVersionAvailable = LanguageManager.Instance.GetTranslation(119);
            }
        }

        private void ExecuteExitCommand()
        {
            var messageDlvm = new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(97), isOkVisible: false, isYesVisible: true, isNoVisible: true);

            ServiceManager.GetService<IViewService>().OpenDialogInParent(messageDlvm, this);

            // Only an explicit No cancels; any other result continues the exit.
            if (messageDlvm.Result == EMessageWindowResult.No)
            {
                return;
            }

            try
            {
                // Settings are saved only when changed and never for a ghost system; a save
                // failure is logged and the exit still happens.
                var settingsController = mainSystem.Catalogs.Values.First().SettingsController;

                if (!mainSystem.IsGhostSystem)
                {
                    if (settingsController.HasChanged())
                    {
                        settingsController.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                mainSystem.NextShellLogger.Error(ex);
            }

            mainSystem.NextShellAppManager.Exit();
        }

        private void ExecuteOpenAboutWindowCommand()
        {
            try
            {
                ServiceManager.GetService<IViewService>().OpenDialogInParent(
                    new AboutWindowDataContext(mainSystem.Catalogs.Values.First().Info.SystemDisplayName));
            }
            catch (Exception ex)
            {
                mainSystem.NextShellLogger.Error(ex);
            }
        }
        
        /// <summary>
        /// Opens the settings dialog, then resets or keeps the edits, rebuilds the watcher if its
        /// path or name options changed, may force a control-file load, and refreshes status-bar
        /// texts; SettingsWindowClosed fires afterwards in every case.
        /// </summary>
        private void ExecuteOpenSettingsWindowCommand()
        {
            try
            {
                var menuDataContext = new SettingsWindowDataContext(mainSystem);

                ServiceManager.GetService<IViewService>().OpenDialogInParent(menuDataContext, this);

                var systemSettings = mainSystem.SettingsController.Settings.GetSettings<GeneralSettings>();

                if (menuDataContext.IsSaveCanceled)
                {
                    // Discards the unsaved edits; if the dialog had already switched the language,
                    // the previous one is set again below.
                    mainSystem.SettingsController.Reset();

                    // Change tooltips language after reset
                    var previousLanguageId = systemSettings.LanguageId;
                    if (LanguageManager.Instance.CurrentLanguageId != previousLanguageId)
                    {
                        LanguageManager.Instance.SetLanguage(previousLanguageId);
                    }
                }

                // T-143141. Recreate a file watcher if one of the values changed.
                if (menuDataContext.IsControlFilePathChanged || 
                    menuDataContext.IsKdNameSwitchedChanged ||
                    menuDataContext.IsDeleteNameCommaEnabledChanged)
                {
                    /* T-143141: Do not load the control file as it is fully loaded when the window is closed and then 
                    * event is fired off. */
                    CreateControlFileWatcher(loadControlFile: false, 
                                            isKdNameSwitched: systemSettings.IsKdNameSwitched, 
                                            isDeleteNameCommaEnabled: systemSettings.IsDeleteNameCommaEnabled);
                }

                // T-230326: if Start control file at login is enabled, load the CF after closing the menu.
                if (mainSystem.SettingsController.Settings.GetSettings<GeneralSettings>().IsControlFileLoadEnabled)
                {
                    // Forces the watcher held by the provider, which after the block above may be
                    // the one just created, to report a change.
                    ControlFileWatcherProvider.GetControlFileWatcher().ForceControlFileChanged();
                }

                // Rebuilt after every settings session with forceUpdate, for the catalog at
                // selectedTabIndex, without checking ShowStatusBar.
                ActiveSystemArguments = mainSystem.Arguments.ToObservableCollection(LanguageManager.Instance, mainSystem.Catalogs.ElementAt(selectedTabIndex).Value.GetSystemAddresKey(), forceUpdate: true);
                
                if (!String.IsNullOrEmpty(NewVersionAvailable))
                {
                    NewVersionAvailable = LanguageManager.Instance.GetTranslation(119);
                }
            }
            catch (Exception ex)
            {
                mainSystem.NextShellLogger.Error(ex);
            }

            OnSettingsWindowClosed();
        }

        private void ExecuteForceUpdateCommand()
        {
            // Passes null instead of EventArgs.Empty, so handlers must not dereference the
            // arguments.
            ForceUpdateRaised?.Invoke(this, null);
        }


        private void OnSettingsWindowClosed()
        {
            SettingsWindowClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Creates the watcher for the controlfile.cf.
        /// </summary>
        /// <param name="loadControlFile">Indicates whether an existing control file should be loaded right away.</param>
        /// <param name="isKdNameSwitched">isKdNameSwitched.</param>
        /// <param name="isDeleteNameCommaEnabled">isDeleteNameCommaEnabled.</param>
        public void CreateControlFileWatcher(bool loadControlFile = true, 
                                            bool isKdNameSwitched = false, 
                                            bool isDeleteNameCommaEnabled = false)
        { 
            try
            {
                // Watches Controlfile.cf inside the folder read from the registry control key; if
                // the entry or path fails, the exception is only logged and no new watcher is
                // registered.
                var controlFileWatcher = new ControlFileWatcher(Path.Combine(mainSystem.NextShellRegistryController.GetEntry(RegistryController.ControlKey), "Controlfile.cf"), 
                                                                isKdNameSwitched, 
                                                                isDeleteNameCommaEnabled);
                controlFileWatcher.ControlFileConfirmation += OnControlFileConfirmationRequired;
                controlFileWatcher.ControlFileChanged += OpenControlFile;
                // Each call registers a new watcher whose events come back to this instance's
                // confirmation and open handlers.
                ControlFileWatcherProvider.Register(controlFileWatcher);

                // If watcher is initialized after update, control file might already be present on the system and should be loaded.
                if (File.Exists(controlFileWatcher.FilePath) & loadControlFile)
                {
                    // Only a file already on disk is loaded here; with loadControlFile false it
                    // waits for the next change.
                    controlFileWatcher.ForceControlFileChanged();
                }
            }
            catch (Exception ex)
            {
                mainSystem.NextShellLogger.Error(ex);
            }
        }

        #endregion


        #endregion
    }
}
