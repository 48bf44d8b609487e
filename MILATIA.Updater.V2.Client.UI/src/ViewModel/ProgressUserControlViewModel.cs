/*
 * Holds the per-application download entries shown in the progress view and reports which entry
 * the user selects. Init fills InfoList from the logic's download information, and
 * GetApplicationNameByID looks names up in it. The selection command raises
 * SelectedDataDownloadInformationChangedEvent, which the main window view model uses to show
 * details.
 */
using MILATIA.Updater.V2.Client.UI.Helpers;
using MILATIA.Updater.V2.Client.UI.Language;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using MILATIA.Updater.V2.Client.UI.EventArgs;

namespace MILATIA.Updater.V2.Client.UI.ViewModel
{
  public class ProgressUserControlViewModel : ViewModelBase
  {
    #region Fields

    private Dictionary<int, string> currentTranslations;
    private ObservableCollection<DataDownloadInformation> infoList;

    #endregion Fields

    #region Constructors

    public ProgressUserControlViewModel()
    {
      SelectedInfoChangedCommand = new RelayCommandGeneric<object>(SelectedInfoChangedExecute);
      // Read once at construction, so translations must be loaded first. MainWindowViewModel
      // creates this only after LoadCurrentTranslation.
      CurrentTranslations = LanguageManager.CurrentTranslations;
    }

    #endregion Constructors

    #region Events

    public event EventHandler<SelectedDataDownloadInformationChangedEventArgs> SelectedDataDownloadInformationChangedEvent;

    #endregion Events

    #region Properties

    public Dictionary<int, string> CurrentTranslations
    {
      get
      {
        return this.currentTranslations;
      }
      set
      {
        this.currentTranslations = value;
        RaisePropertyChanged(nameof(CurrentTranslations));
      }
    }

    public ObservableCollection<DataDownloadInformation> InfoList
    {
      get
      {
        return this.infoList;
      }

      set
      {
        this.infoList = value;

        RaisePropertyChanged(nameof(this.InfoList));
      }
    }

    public RelayCommandGeneric<object> SelectedInfoChangedCommand { get; set; }

    #endregion Properties

    #region Methods

    public void Init(DataDownloadInformation infoToUpdate)
    {
      // A null argument leaves any existing list untouched.
      if (infoToUpdate == null)
      {
        return;
      }

      // Each call replaces the whole list.
      this.InfoList = new ObservableCollection<DataDownloadInformation>();

      // A container with children shows one row per child. A container without children, or a
      // single config, shows itself. Example: a container with children A and B lists A and B.
      if (infoToUpdate.ApplicationClientConfig.ContainerConfig && infoToUpdate.ChildDataDownloadInformations.Count > 0)
      {
        foreach (var child in infoToUpdate.ChildDataDownloadInformations.Values)
        {
          this.InfoList.Add(child);
        }
      }
      else
      {
        this.InfoList.Add(infoToUpdate);
      }
    }

    public string GetApplicationNameByID(string applicationID)
    {
      // Returns null when the list is unset, no entry has that ID, or the entry has no version
      // config. The ID match is case-sensitive.
      return this.InfoList?.FirstOrDefault(x => x.ApplicationClientConfig?.ApplicationID?.Equals(applicationID) == true)
          ?.ApplicationVersionConfig?.Name;
    }

    private void SelectedInfoChangedExecute(object info)
    {
      // Any other parameter, including null, is ignored.
      if (info is DataDownloadInformation)
      {
        if (this.SelectedDataDownloadInformationChangedEvent != null)
        {
          this.SelectedDataDownloadInformationChangedEvent(this, new SelectedDataDownloadInformationChangedEventArgs()
          {
            SelectedDataDownloadInformation = info as DataDownloadInformation
          });
        }
      }
    }

    #endregion Methods
  }
}
