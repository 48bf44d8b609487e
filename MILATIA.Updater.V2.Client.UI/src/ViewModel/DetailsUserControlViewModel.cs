/*
 * Holds the data for a progress details view: a translation table and a collection of
 * ProgressDetail entries. Both setters raise PropertyChanged with the property name, so bound
 * views refresh when either value is replaced. DetailsList stays null until something assigns it.
 */
using System.Collections.Generic;
using MILATIA.Updater.V2.Client.UI.Language;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;

namespace MILATIA.Updater.V2.Client.UI.ViewModel
{
    public class DetailsUserControlViewModel : ViewModelBase
    {
        #region Public Propertys

        private Dictionary<int, string> currentTranslations;

        public Dictionary<int, string> CurrentTranslations
        {
            get { return currentTranslations; }
            set
            {
                currentTranslations = value;
                RaisePropertyChanged("CurrentTranslations");
            }
        }

        private ExtendedObservableCollection<ProgressDetail> detailsList;

        public ExtendedObservableCollection<ProgressDetail> DetailsList
        {
            get { return detailsList; }
            set
            {
                detailsList = value;
                RaisePropertyChanged("DetailsList");
            }
        }

        #endregion

        #region Production Method calls

        public DetailsUserControlViewModel()
        {
            // Takes the table LanguageManager holds at this moment; a later table shows only if
            // this property is set again.
            CurrentTranslations = LanguageManager.CurrentTranslations;
        }

        #endregion
    }
}
