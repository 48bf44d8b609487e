namespace MILATIA.WPF.Interfaces.Service
{
    using System;
    using System.Windows;

    /// <summary>
    /// Opens and closes the window registered for a view model's type, with the view model as its
    /// DataContext.
    /// </summary>
    public interface IViewService
    {
        /// <summary>
        /// Maps a view model type to the window type that shows it.
        /// </summary>
        void RegisterView(Type windowType, Type viewModelType);

        /// <summary>
        /// Shows the view model's window modally, owned by owner when one is given.
        /// </summary>
        bool? OpenDialog(object viewModel, Window owner = null);

        /// <summary>
        /// Shows the view model's window modally, owned by the window of parentViewModel, or by the
        /// main window when there is none; width and height, when given, size the window.
        /// </summary>
        bool? OpenDialogInParent(object viewModel, object parentViewModel = null, double? width = null, double? height = null);

        /// <summary>
        /// Closes the open window of the view model.
        /// </summary>
        void CloseWindow(object viewModel);

        /// <summary>
        /// Shows or hides the open window of the view model.
        /// </summary>
        void SetWindowVisibility(object viewModel, bool isVisible);
    }
}
