/*
 * Backs a confirmation dialog that returns a yes or no answer. Each of the two relay commands
 * stores the choice in Result and then asks the registered IViewService to close the window bound
 * to this view model. The translation table is read from LanguageManager once, at construction.
 * Result and ShutdownApplications are plain auto-properties, so changing them raises no
 * PropertyChanged.
 */
using System.Collections.Generic;
using MILATIA.Updater.V2.Client.UI.Helpers;
using MILATIA.Updater.V2.Client.UI.Interfaces;
using MILATIA.Updater.V2.Client.UI.Language;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper.Command;

namespace MILATIA.Updater.V2.Client.UI.ViewModel
{
    public class ConfirmationDialogViewModel : ViewModelBase
    {

        #region Private Members

        private Dictionary<int, string> currentTranslations;

        #endregion

        #region Public Propertys

        public RelayCommand ConfirmationCancelCommand { get; set; }
        public RelayCommand ConfirmationOkCommand { get; set; }
        public Dictionary<int, string> CurrentTranslations
        {
            get { return currentTranslations; }
            set
            {
                currentTranslations = value;
                RaisePropertyChanged("CurrentTranslations");
            }
        }

        /// <summary>
        /// Stays false until a command runs, so a dialog dismissed without either command reads as
        /// cancelled.
        /// </summary>
        public bool Result { get; set; }

        public List<ShutdownApplicationInformation> ShutdownApplications { get; set; }

        #endregion

        #region Production Method calls

        public ConfirmationDialogViewModel()
        {
            ConfirmationOkCommand = new RelayCommand(ConfirmationOkExecute);
            ConfirmationCancelCommand = new RelayCommand(ConfirmationCancelExecute);

            CurrentTranslations = LanguageManager.CurrentTranslations;
        }

        #endregion

        #region Events

        private void ConfirmationCancelExecute()
        {
            Result = false;
            // Result is assigned before CloseWindow, so the value is already in place while the
            // window closes.
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }
        private void ConfirmationOkExecute()
        {
            Result = true;
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }

        #endregion
    }
}
