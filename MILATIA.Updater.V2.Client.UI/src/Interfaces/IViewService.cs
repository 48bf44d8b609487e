using System;
using System.Linq;
using System.Windows.Controls;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;

namespace MILATIA.Updater.V2.Client.UI.Interfaces
{
    /// <summary>
    /// This interface provides methods to 
    /// 1. Register opening of a view
    /// </summary>
    public interface IViewService : IService
    {
        /// <summary>
        /// Close the window related to the the viewmodel.
        /// </summary>
        /// <param name="viewModel">View model to be registered</param>
        void CloseWindow(ViewModelBase viewModel);

        /// <summary>
        /// Get the view related to the the viewmodel.
        /// </summary>
        /// <param name="viewModel">Viewmodel to retrieve view</param>
        Control GetView(ViewModelBase viewModel);

        /// <summary>
        /// Open dialog box.
        /// </summary>
        /// <param name="viewModel">Viewmodelto be opened</param>
        Nullable<bool> OpenDialog(ViewModelBase viewModel);

        /// <summary>
        /// Open dialog box with parent as in another viewmodel.
        /// </summary>
        /// <param name="viewModel">Viewmodel to be opened</param>
        Nullable<bool> OpenDialogInParent(ViewModelBase viewModel, ViewModelBase parentViewModel = null);

        /// <summary>
        /// Open nondialog box.
        /// </summary>
        /// <param name="viewModel">Viewmodel to be opened</param>
        void OpenWindow(ViewModelBase viewModel);

        /// <summary>
        /// Register a window to Viewmodel avoiding the need of datatemplating the windows.
        /// </summary>
        /// <param name="windowType">Window type</param>
        /// <param name="viewModelType">Viewmodel type</param>
        void RegisterView(Type windowType, Type viewModelType);

       /// <summary>
        /// UnRegister a window from Viewmodel avoiding the need of datatemplating the windows.
        /// </summary>
        /// <param name="windowType">Window type</param>
        /// <param name="viewModelType">Viewmodel type</param>
        void UnRegisterView(Type windowType, Type viewModelType);
    }
}
