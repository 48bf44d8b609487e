/*
 * Backs the settings window: it gathers the general settings and one wrapper per catalogue into
 * tabs, copies the registry order and control-file paths, and saves changes through the settings
 * controller and the registry controller. On construction, ConfigureSettings snapshots the current
 * values into local fields. The save command's can-execute and OnSaveActionAsync compare against
 * these snapshots to detect edits. In universal mode it also lists every available catalogue as a
 * checkbox; the update command writes or removes each toggled catalogue's configuration file,
 * saves, and restarts the application. Folder and file pickers, the proxy dialog and error
 * messages open as dialogs parented to this view model.
 */
using MILATIA.WPF.Command;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using Microsoft.Win32;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Logging;
using Next.Shell.Common.Models;
using Next.Shell.Common.Registry;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.ViewModel.Parameters;
using Next.Shell.ViewModel.Startup;
using Next.Shell.WebClient.Interfaces;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TM.NutShell.Common.Core.Commands;
using TM.NutShell.Common.Core.Commands.Types;
using TM.NutShell.Common.Core.Models.FolderPicker;
using TM.NutShell.Common.Core.Models.FolderPicker.Models;
using TM.NutShell.Common.Core.Models.TreeView;
using TM.NutShell.Common.Events;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;
using static MILATIA.WPF.Enums.EMessageWindowResult;

namespace Next.Shell.ViewModel
{
  public class SettingsWindowDataContext : ViewModelBase
  {
    private readonly MainSystemParameters mainSystem;
    private readonly GeneralSettings generalSettings;

    /// <summary>
    /// Keys are translation ids that also serve as the redesign ShoppingCartMode values;
    /// ConfigureCatalog maps a mode of 0 to key 78.
    /// </summary>
    private readonly Dictionary<int, string> afterExportActionsDict = new Dictionary<int, string> { { 78, LanguageManager.Instance.GetTranslation(78) }, { 79, LanguageManager.Instance.GetTranslation(79) }, { 80, LanguageManager.Instance.GetTranslation(80) } };

    /// <summary>
    /// Snapshot of each universal catalogue's checked state as first shown, keyed by catalogue id;
    /// the update command compares the live checkboxes against it.
    /// </summary>
    private IDictionary<Guid, bool> localCatalogInfos;

    private ISettings selectedSettings;
    private ObservableCollection<CatalogMultiSelectModel> catalogInfos;
    private string controlFilePath;
    private string orderPath;

    /// <summary>
    /// These four local fields hold the values as loaded, so later edits can be detected by
    /// comparison.
    /// </summary>
    private string localControlFilePath;
    private string localOrderPath;
    private bool localIsKdNameSwitched;
    private bool localIsDeleteNameCommaEnabled;

    private bool showLoading;
    private Language selectedLanguage;
    private int selectedCatalogsCount;

    public SettingsWindowDataContext(MainSystemParameters parameters)
    {
      mainSystem = parameters;

      // Each command's can-execute delegate is evaluated by the command, so the save button
      // re-enables as soon as any tracked value differs from its snapshot.
      SaveSettingsCommandAsync = new CommandAsync(ExecuteSaveSettingsCommandAsync, CanExecuteSaveSettingsCommand);
      OpenControlFileCommandAsync = new CommandAsync(ExecuteOpenControlFileCommandAsync, () => !mainSystem.IsGhostSystem);
      OpenOrderPathCommandAsync = new CommandAsync(ExecuteOpenOrderPathCommandAsync, () => !mainSystem.IsGhostSystem);
      OpenDMSPathCommand = new RelayCommand(ExecuteOpenDMSPathCommand, () => !mainSystem.IsGhostSystem);
      OpenProxySettingsCommandAsync = new RelayCommand(ExecuteOpenProxySettingsCommand);
      UpdateClientsCommandAsync = new CommandAsync(ExecuteUpdateClientsCommandAsync, CanExecuteUpdateCatalogsCommandAsync);

      // Read before ConfigureSettings, which takes the snapshots from this instance.
      generalSettings = mainSystem.SettingsController.Settings.GetSettings<GeneralSettings>();

      ConfigureSettings();
    }

    public IDictionary<int, string> AfterBasketExportActions => afterExportActionsDict;

    public List<Language> SupportedLanguages => LanguageManager.Instance.SupportedLanguages;

    public List<ISettings> SettingsTabList { get; private set; }

    public ICommandAsync SaveSettingsCommandAsync { get; }

    public ICommandAsync OpenControlFileCommandAsync { get; }

    public ICommandAsync OpenOrderPathCommandAsync { get; }

    public ICommand OpenDMSPathCommand { get; }

    public ICommand OpenProxySettingsCommandAsync { get; }

    public ICommandAsync UpdateClientsCommandAsync { get; }

    public string ControlFilePath
    {
      get { return controlFilePath; }
      set { SetPropertySafe(ref controlFilePath, value); }
    }

    public string OrderPath
    {
      get { return orderPath; }
      set { SetPropertySafe(ref orderPath, value); }
    }

    public bool ShowLoading
    {
      get { return showLoading; }
      set { SetPropertySafe(ref showLoading, value, nameof(ShowLoading)); }
    }

    public ISettings SelectedSettings
    {
      get { return selectedSettings; }
      set { SetPropertySafe(ref selectedSettings, value); }
    }

    public Language SelectedLanguage
    {
      get { return selectedLanguage; }
      set { SetPropertySafe(ref selectedLanguage, value); }
    }

    public int SelectedCatalogsCount
    {
      get { return selectedCatalogsCount; }
      set { SetPropertySafe(ref selectedCatalogsCount, value); }
    }

    public ObservableCollection<CatalogMultiSelectModel> CatalogInfos
    {
      get { return catalogInfos; }
      set { SetPropertySafe(ref catalogInfos, value); }
    }

    public bool IsSystemVisible { get; private set; }

    public bool IsUniversalNextShell { get; private set; }

    public bool IsControlFilePathChanged { get; private set; }

    public bool IsKdNameSwitchedChanged { get; private set; }

    public bool IsDeleteNameCommaEnabledChanged { get; private set; }

    public bool IsSaveCanceled { get; private set; }

    protected override void OnDisposeManaged()
    {
      // Skips the first tab, which ConfigureSettings selects by default; the cast succeeds only if
      // the general settings come first in the list, since only catalogue entries are wrapped and
      // subscribed.
      foreach (ISettings setting in SettingsTabList.Skip(1))
      {
        ((CatalogSettingsDataContextBase)setting).ErrorOccured -= CatalogSettingsBase_ErrorOccured;
      }

      base.OnDisposeManaged();
    }

    private void ConfigureSettings()
    {
      IsUniversalNextShell = mainSystem.IsUniversalNextShell;
      IsSystemVisible = mainSystem.Arguments.IsSystemsEnabled;
      // Starts true and is cleared only when ExecuteSaveSettingsCommandAsync completes a save.
      IsSaveCanceled = true;
      // The null-conditional leaves both paths null when there is no registry controller, and the
      // snapshots below then hold null too.
      OrderPath = mainSystem.NextShellRegistryController?.GetEntry(RegistryController.OrderKey);
      ControlFilePath = mainSystem.NextShellRegistryController?.GetEntry(RegistryController.ControlKey);

      localControlFilePath = ControlFilePath;
      localOrderPath = OrderPath;
      localIsKdNameSwitched = generalSettings.IsKdNameSwitched;
      localIsDeleteNameCommaEnabled = generalSettings.IsDeleteNameCommaEnabled;

      generalSettings.HeaderLabel = LanguageManager.Instance.GetTranslation(generalSettings.DisplayLabelId);
      SelectedLanguage = SupportedLanguages.FirstOrDefault(l => l.LanguageId == generalSettings.LanguageId);

      mainSystem.Catalogs.Values.Select(c => c.Config).ToList();

      List<ISettings> settingsList = new List<ISettings>();

      // General settings go in unwrapped; every other entry is treated as CatalogSettings and must
      // have a matching key in mainSystem.Catalogs, or the indexer throws.
      foreach (ISettings setting in mainSystem.SettingsController.GetSettings())
      {
        if (setting is GeneralSettings)
        {
          settingsList.Add(setting);
          continue;
        }

        CatalogSettings catalogSettings = setting as CatalogSettings;

        ConfigureCatalog(catalogSettings, mainSystem.Catalogs[setting.Id].Config);

        // Redesign settings get the redesign wrapper; both subscribe to ErrorOccured so validation
        // errors appear as message dialogs until OnDisposeManaged unsubscribes.
        CatalogSettingsDataContextBase wrapper = catalogSettings is RedesignCatalogSettings
          ? new RedesignSettingsDataContextBase(catalogSettings)
          : new CatalogSettingsDataContextBase(catalogSettings);

        wrapper.ErrorOccured += CatalogSettingsBase_ErrorOccured;
        settingsList.Add(wrapper);
      }

      SettingsTabList = settingsList;

      // The first tab in the list is shown when the window opens.
      SelectedSettings = SettingsTabList[0];

      if (IsUniversalNextShell)
      {
        CatalogInfos = GetCatalogInfoList(mainSystem.UniversalCatalogInfos);
      }
    }

    /// <summary>
    /// Copies the catalogue's configuration flags, localized URLs and display name onto its
    /// settings before wrapping them in a tab.
    /// </summary>
    private void ConfigureCatalog(CatalogSettings catalogSettings, INextShellConfiguration catalogConfiguration)
    {
      catalogSettings.HasCustomerNumber = catalogConfiguration.HasCustomerNumber;
      catalogSettings.HasTraderId = catalogConfiguration.HasTraderId;
      catalogSettings.SystemUrl = catalogConfiguration.Urls.ToLocalizedDictionary(LanguageManager.Instance);

      // Throws if no loaded catalogue has this settings id, because First is used rather than
      // FirstOrDefault.
      catalogSettings.HeaderLabel = mainSystem.Catalogs.Values.First(c => c.Info.Id.ToString() == catalogSettings.Id).Info.CatalogName;
      catalogSettings.IsRedesign = catalogConfiguration.IsRedesign;

      // A null DmsSystems gives a null comparison, which is false, so the DMS section stays
      // hidden.
      catalogSettings.IsDmsVisible = catalogConfiguration.DmsSystems?.Count > 0;

      if (catalogSettings.IsDmsVisible)
      {
        catalogSettings.Dms = catalogConfiguration.DmsSystems;

        // The last DMS entry's label is replaced with translation 61; SelectedDms must then be a
        // key of Dms, or the next lookup throws KeyNotFoundException.
        catalogSettings.Dms[catalogSettings.Dms.Last().Key] = LanguageManager.Instance.GetTranslation(61);

        catalogSettings.SelectedDmsKeyValue = new KeyValuePair<string, string>(catalogSettings.SelectedDms, catalogSettings.Dms[catalogSettings.SelectedDms]);
      }

      if (catalogSettings is RedesignCatalogSettings redesign)
      {
        // Example: mode 0 selects the entry for 78, mode 79 selects 79; a mode outside 78–80
        // yields the default pair with key 0 and a null label.
        redesign.SelectedBasketExportAction = redesign.ShoppingCartMode == 0
          ? AfterBasketExportActions.FirstOrDefault(a => a.Key == 78)
          : AfterBasketExportActions.FirstOrDefault(a => a.Key == redesign.ShoppingCartMode);
      }
    }

    /// <summary>
    /// Builds the checkbox list of all universal catalogues and resets localCatalogInfos to the
    /// state as shown; an id appearing twice makes Dictionary.Add throw.
    /// </summary>
    private ObservableCollection<CatalogMultiSelectModel> GetCatalogInfoList(IEnumerable<CatalogInfo> catalogInfoList)
    {
      var observableCatalogInfos = new ObservableCollection<CatalogMultiSelectModel>();
      localCatalogInfos = new Dictionary<Guid, bool>();

      foreach (var catalogInfo in catalogInfoList)
      {
        // A catalogue is pre-checked when it is already loaded in mainSystem.Catalogs.
        bool isChecked = mainSystem.Catalogs.ContainsKey(catalogInfo.Id.ToString());

        var catalog = new CatalogMultiSelectModel()
        {
          Label = catalogInfo.CatalogName,
          Id = catalogInfo.Id.ToString(),
          IsChecked = isChecked
        };
        // Each checkbox change recounts every checked entry instead of adjusting the count, so the
        // total stays consistent whatever order changes arrive in.
        catalog.PropertyChanged += (sender, e) => SelectedCatalogsCount = observableCatalogInfos.Count(c => c.IsChecked);
        observableCatalogInfos.Add(catalog);

        if (isChecked)
        {
          // Counted here for the catalogues already loaded; a checkbox the user changes counts
          // them anew.
          SelectedCatalogsCount++;
        }

        // Records the initial state; CanExecuteUpdateCatalogsCommandAsync and
        // ExecuteUpdateClientsCommandAsync both look entries up here by parsing the string Id back
        // into a Guid.
        localCatalogInfos.Add(new KeyValuePair<Guid, bool>(catalogInfo.Id, isChecked));
      }

      return observableCatalogInfos;
    }

    /// <summary>
    /// Enabled only while at least one catalogue is checked and at least one checkbox differs from
    /// its snapshot. Example: A loaded and checked, B unchecked; checking B gives a count of 2 and
    /// a difference, so this returns true, while unchecking A alone as well leaves count 1 and
    /// still true.
    /// </summary>
    private bool CanExecuteUpdateCatalogsCommandAsync()
    {
      if (SelectedCatalogsCount <= 0)
      {
        return false;
      }
      
      foreach (CatalogMultiSelectModel catalog in CatalogInfos)
      {
        if (catalog.IsChecked != localCatalogInfos[new Guid(catalog.Id)])
        {
          return true;
        }
      }

      return false;
    }

    private async Task ExecuteUpdateClientsCommandAsync()
    {
      try
      {
        ShowLoading = true;

        // Example: %AppData%\<Log.MILATIAGmbh>\<CatalogName setting>\<LogDir setting>\Configuration,
        // where the start-up (BackCompatibility) reads the catalogues' configurations.
        var appPath =
          Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            Log.MILATIAGmbh,
            ConfigurationManager.AppSettings["CatalogName"],
            ConfigurationManager.AppSettings["LogDir"],
            "Configuration");

        // Only catalogues whose checked state changed are touched; unchanged ones keep their
        // folders as they are.
        foreach (CatalogMultiSelectModel catalog in CatalogInfos)
        {
          if (catalog.IsChecked != localCatalogInfos[new Guid(catalog.Id)])
          {
            var catalogInfo = mainSystem.UniversalCatalogInfos.FirstOrDefault(c => c.Id.ToString() == catalog.Id);

            if (catalogInfo != null)
            {
              // One folder per catalogue, named "<wholesaler> - <catalogue name>" under appPath.
              var catalogPath = Path.Combine(appPath, $"{catalogInfo.WholesalerName} - {catalogInfo.CatalogName}");

              if (!Directory.Exists(catalogPath))
              {
                Directory.CreateDirectory(catalogPath);
              }

              var catalogConfigPath = Path.Combine(catalogPath, ConfigurationManager.AppSettings["CatalogConfigName"]);

              if (catalog.IsChecked)
              {
                // A newly checked catalogue gets its configuration bytes written, replacing any
                // file already there.
                File.WriteAllBytes(catalogConfigPath, catalogInfo.Config);
              }
              else
              {
                catalogConfigPath.SafeDelete();
                // Directory.Delete without recursion throws if other files remain in the folder;
                // the catch below logs it and skips the save and restart.
                Directory.Delete(catalogPath);
              }
            }
          }
        }

        // Settings and registry changes are saved before the restart, so they persist; a failed
        // credential check returns false here, but the restart prompt still follows.
        await OnSaveActionAsync();

        PromtRestart();
      }
      catch (Exception ex)
      {
        mainSystem.NextShellLogger.Error(ex);
      }
      finally
      {
        ShowLoading = false;
      }
    }

    private async Task ExecuteOpenOrderPathCommandAsync()
    {
      // The picker returns the old path when the dialog is cancelled, so assigning the result is
      // harmless on cancel.
      OrderPath = await OpenFolderPicker(OrderPath);
    }

    private async Task ExecuteOpenControlFileCommandAsync()
    {
      ControlFilePath = await OpenFolderPicker(ControlFilePath);
    }

    private void ExecuteOpenDMSPathCommand()
    {
      ShowLoading = true;

      // The chosen executable is written to the selected tab's settings, so this command is used
      // from a catalogue tab, where SelectedSettings is a CatalogSettingsDataContextBase.
      var ofd = new OpenFileDialog
      {
        Filter = "Executable (*.exe)|*.exe|All files (*.*)|*.*"
      };

      if (ofd.ShowDialog() is true)
      {
        ((CatalogSettingsDataContextBase)SelectedSettings).Settings.DmsProgramPath = ofd.FileName;
      }

      ShowLoading = false;
    }

    /// <summary>
    /// Returns the folder chosen in the dialog, or root unchanged when the user does not confirm a
    /// selection.
    /// </summary>
    private async Task<string> OpenFolderPicker(string root)
    {
      ShowLoading = true;

      using (FolderPickerViewModel controlFileDataContext = new FolderPickerViewModel(mainSystem.NextShellLogger, root))
      {
        // SortFolders orders the picker's tree nodes; the handler is removed before disposal.
        controlFileDataContext.Sort += SortFolders;

        await controlFileDataContext.Initialize();
        // The dialog call is awaited on a worker thread; the selection is read only after it
        // returns.
        await Task.Run(() => ServiceManager.GetService<IViewService>().OpenDialogInParent(controlFileDataContext, this));

        controlFileDataContext.Sort -= SortFolders;

        if (controlFileDataContext.SaveSelection)
        {
          ShowLoading = false;
          return controlFileDataContext.SelectedFolderPath;
        }
      }

      ShowLoading = false;
      return root;
    }

    private async Task ExecuteSaveSettingsCommandAsync()
    {
      ShowLoading = true;

      await Task.Run(async () =>
      {
        try
        {
          // Captured before OnSaveActionAsync saves, so it reflects the changes being saved.
          bool hashMandatoryChanges = mainSystem.SettingsController.HasMandatoryChanges();

          // A false result means the selected tab's credentials failed validation; the error was
          // already shown and IsSaveCanceled stays true.
          if (!await OnSaveActionAsync())
          {
            // Validation failed, don't continue
            ShowLoading = false;
            return;
          }

          // Only mandatory changes trigger the restart prompt; other saves keep the application
          // running.
          if (hashMandatoryChanges)
          {
            PromtRestart();
          }

          IsSaveCanceled = false;
        }
        catch (Exception ex)
        {
          mainSystem.NextShellLogger.Error(ex);
        }
        finally
        {
          ShowLoading = false;
        }
      });

      ShowLoading = false;
    }

    /// <summary>
    /// Always disabled on a ghost system; otherwise enabled by any controller-tracked change, a
    /// changed registry path, or a language differing from the stored one.
    /// </summary>
    private bool CanExecuteSaveSettingsCommand() =>
      !mainSystem.IsGhostSystem &&
      (mainSystem.SettingsController.HasChanged() || HasRegistryValuesChanged() || generalSettings.LanguageId != SelectedLanguage.LanguageId);

    private bool HasRegistryValuesChanged() => ControlFilePath != localControlFilePath || OrderPath != localOrderPath;

    /// <summary>
    /// Saves settings changes first, then registry changes, and returns false only when the
    /// selected catalogue tab's credentials are invalid. Only the tab currently shown is validated.
    /// </summary>
    private async Task<bool> OnSaveActionAsync()
    {
      bool generalLanguageChanged = generalSettings.LanguageId != SelectedLanguage.LanguageId;

      if (mainSystem.SettingsController.HasChanged() || generalLanguageChanged)
      {
        if (SelectedSettings is CatalogSettingsDataContextBase catalogSettingsDataContext)
        {
          if (!catalogSettingsDataContext.AreCredentialsValid())
          {
            MessageWindowViewModel dataContext = new MessageWindowViewModel(catalogSettingsDataContext.ErrorMessage, true);
            ServiceManager.GetService<IViewService>().OpenDialogInParent(dataContext, this);
            return false;
          }

          // Marshalled to the UI thread because this method can run inside Task.Run from
          // ExecuteSaveSettingsCommandAsync.
          Application.Current.Dispatcher.Invoke(() => catalogSettingsDataContext.SaveCredentialsToLocalSettings());
        }

        // Each catalogue whose DMS choice changed is logged to its own loggers; First throws if
        // the catalogue is not loaded.
        foreach (CatalogSettings catalogSettings in mainSystem.SettingsController.GetChangedDmsCatalogSettings())
        {
          CatalogSystem catalogSystem = mainSystem.Catalogs.Values
            .Where(c => c.Info.Id.ToString() == catalogSettings.Id)
            .First();

          await LogDmsSystemAsync(catalogSettings, catalogSystem.ElasticLogger, catalogSystem.Logger);
        }

        // These flags report to the caller that the related settings changed compared with the
        // values at window open.
        if (generalSettings.IsKdNameSwitched != localIsKdNameSwitched)
        {
          IsKdNameSwitchedChanged = true;
        }

        if (generalLanguageChanged)
        {
          generalSettings.LanguageId = SelectedLanguage.LanguageId;
          // Applies the new language at once and re-translates the general tab header with text 6.
          LanguageManager.Instance.SetLanguage(SelectedLanguage.LanguageId);
          generalSettings.HeaderLabel = LanguageManager.Instance.GetTranslation(6);
        }

        if (generalSettings.IsDeleteNameCommaEnabled != localIsDeleteNameCommaEnabled)
        {
          IsDeleteNameCommaEnabledChanged = true;
        }

        mainSystem.SettingsController.Save();
      }

      if (HasRegistryValuesChanged())
      {
        // For non-administrators, message 75 is shown first; the registry update call follows
        // either way.
        var isAdmin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        var command = mainSystem.NextShellRegistryController.GetCommand(ControlFilePath, OrderPath);

        if (!isAdmin)
        {
          MessageWindowViewModel dataContext = new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(75), true);
          ServiceManager.GetService<IViewService>().OpenDialogInParent(dataContext, this);
        }

        mainSystem.NextShellRegistryController.Update(command);
        // Set so the caller can react to the changed control-file or order path.
        IsControlFilePathChanged = true;
      }

      return true;
    }

    private void CatalogSettingsBase_ErrorOccured(object sender, GenericEventArgs<string> e)
    {
      MessageWindowViewModel dataContext = new MessageWindowViewModel(e.Value, true);
      ServiceManager.GetService<IViewService>().OpenDialogInParent(dataContext, this);
    }

    /// <summary>
    /// Shows message 36, and the restart starts only after the dialog call returns.
    /// </summary>
    private void PromtRestart()
    {
      MessageWindowViewModel dataContext = new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(36), true);
      ServiceManager.GetService<IViewService>().OpenDialogInParent(dataContext, this);
      ((INutShell)Application.Current).ApplicationManager.Restart();
    }

    /// <summary>
    /// Sends a record of the DMS choice to the elastic logger; a failed send is only written as a
    /// warning to the catalogue logger, and other exceptions are logged as errors without being
    /// rethrown.
    /// </summary>
    private async Task LogDmsSystemAsync(CatalogSettings catalogSettings, ITracer elasticLogger, ITracer logger)
    {
      ElasticDmsLog log;

      try
      {
        log = new ElasticDmsLog
        {
          CatalogId = catalogSettings.Id,
          CustomerNo = catalogSettings.CustomerNumber ?? string.Empty,
          SelectedDms = catalogSettings.SelectedDmsKeyValue.Value,
          UserName = catalogSettings.User,
          TimeStamp = DateTime.Now
        };

        await elasticLogger.LogAsync(log, System.Diagnostics.TraceEventType.Information)
          .ContinueWith(t =>
          {
            if (!t.IsFaulted)
            {
              return;
            }

            logger.Warning("Elastic log failed for catalog: " + log.CatalogId);
            catalogSettings.SelectedDms = null;
          });

        // Runs after the continuation above has finished and stores the key of the chosen DMS pair
        // as the selected DMS.
        catalogSettings.SelectedDms = catalogSettings.SelectedDmsKeyValue.Key;
      }
      catch (Exception ex)
      {
        logger.Error(ex);
      }
    }

    private void ExecuteOpenProxySettingsCommand()
    {
      // The dialog edits a new ProxySettings built from the current proxy, and the result replaces
      // generalSettings.Proxy only when the dialog ends with OK.
      ProxySettings newSettings = new ProxySettings(generalSettings.Proxy);
      ProxySettingsDataContext dataContext = new ProxySettingsDataContext(newSettings, mainSystem.NextShellLogger);
      ServiceManager.GetService<IViewService>().OpenDialogInParent(dataContext, this);

      if (dataContext.Result == OK)
      {
        generalSettings.Proxy = newSettings;
      }
    }

    /// <summary>
    /// Orders picker nodes by type (special folders, folders, fixed, removable, network shares,
    /// network drives), then alphabetically by label within each type.
    /// </summary>
    private IList<ITreeNode> SortFolders(IList<ITreeNode> treeNodes)
    {
      IList<Type> typePriority = new List<Type>
      {
        typeof(SpecialFolder),
        typeof(Folder),
        typeof(FixedDrive),
        typeof(RemovableDrive),
        typeof(NetworkShare),
        typeof(NetworkDrive)
      };

      // IndexOf gives -1 for a type not listed, so +1 puts such nodes first with key 0; Folder
      // gets key 2. GroupBy keeps groups in first-seen order, so the type order survives while
      // labels are sorted inside each group.
      return treeNodes.OrderBy(n => typePriority.IndexOf(n?.GetType()) + 1)
        .GroupBy(n => n?.GetType())
        .Select(group => group.OrderBy(n => n.Label))
        .SelectMany(i => i).ToList();
    }
  }
}
