/*
 * Drives a window in which the user picks catalogs: each catalog in the passed parameters that
 * reports itself logged in becomes a checked entry, and SelectCount is recounted from the entries
 * whenever any of them raises PropertyChanged. OK, allowed only while that count is above zero,
 * stores the Ids of the checked entries in SelectedCatalogIds. OK and Cancel both set Result and
 * then close the window through the view service.
 */
using MILATIA.WPF.Command;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using Next.Shell.Common.Models;
using System.Collections.Generic;
using System.Linq;
using Next.Shell.ViewModel.Parameters;

namespace Next.Shell.ViewModel
{
    public class CatalogSelectionWindowDataContext : ViewModelBase
    {
        private string message;
        private int selectCount;
        private List<CatalogMultiSelectModel> catalogSystems;

        public CatalogSelectionWindowDataContext(MainSystemParameters mainSystem, string message)
        {
            // OK is enabled only while SelectCount, the number of checked items, is above zero.
            OkCommand = new RelayCommand(ExecuteOkCommand, () => SelectCount > 0);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);

            Message = message;
            // Starts as CANCEL, so the value stays CANCEL unless OK runs.
            Result = EMessageWindowResult.CANCEL;
            // The dictionary key becomes each entry's Id and the catalog name becomes its label.
            CatalogSystems = mainSystem.Catalogs.Where(c => c.Value.IsLoggedIn()).Select(c => new CatalogMultiSelectModel
            {
                Label = c.Value.Info.CatalogName,
                IsChecked = true,
                Id = c.Key
            }).ToList();
            // All entries start checked, so the count begins at their total; with three logged-in
            // catalogs it is 3.
            SelectCount = CatalogSystems.Count;
            // Any property change on any entry recounts the checked ones: unchecking two of three
            // gives 1, and unchecking all gives 0, which turns OK's condition false.
            CatalogSystems.ForEach(c => c.PropertyChanged += (s, e) => SelectCount = CatalogSystems.Count(x => x.IsChecked));
        }

        public IEnumerable<string> SelectedCatalogIds { get; set; }

        public List<CatalogMultiSelectModel> CatalogSystems
        {
            get => catalogSystems;
            set => SetPropertySafe(ref catalogSystems, value, nameof(CatalogSystems));
        }

        public int SelectCount
        {
            get => selectCount;
            set => SetPropertySafe(ref selectCount, value, nameof(SelectCount));
        }

        public string Message
        {
            get => message;
            set => SetPropertySafe(ref message, value, nameof(Message));
        }

        public EMessageWindowResult Result { get; private set; }

        public RelayCommand OkCommand { get; set; }

        public RelayCommand CancelCommand { get; set; }

        private void ExecuteOkCommand()
        {
            SelectedCatalogIds = CatalogSystems.Where(c => c.IsChecked).Select(c => c.Id);
            var resultValue = SelectedCatalogIds == null
                ? EMessageWindowResult.CANCEL
                : EMessageWindowResult.OK;
            Close(resultValue);
        }

        private void ExecuteCancelCommand()
        {
            Close(EMessageWindowResult.CANCEL);
        }

        private void Close(EMessageWindowResult result)
        {
            Result = result;

            var viewService = ServiceManager.GetService<IViewService>();
            viewService.CloseWindow(this);
        }
    }
}
