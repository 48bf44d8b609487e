using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using MILATIA.Updater.V2.Client.UI.Interfaces;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;

namespace MILATIA.Updater.V2.Client.UI.Helpers
{
    /// <summary>
    ///     This class controls the life time of all views in the application
    /// </summary>
    public class ViewService : IViewService
    {
        #region Fields

        private readonly List<Window> openedWindows;
        private readonly Dictionary<Type, Type> viewMap;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Creates a new Instance of the <see cref="ViewService" />
        /// </summary>
        public ViewService()
        {
            this.viewMap = new Dictionary<Type, Type>();
            this.openedWindows = new List<Window>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        ///     Closes the View of the given ViewModel
        /// </summary>
        /// <param name="viewModel">ViewModel of the View, which should be closed</param>
        [DebuggerStepThrough]
        public void CloseWindow(ViewModelBase viewModel)
        {
            Window viewToClose = null;
            for(int i = 0; i < this.openedWindows.Count; i++)
            {
                // Windows are matched by view model type, not instance, so this closes the first
                // opened window whose DataContext has the same type, even if it is bound to
                // another instance.
                if(this.openedWindows[i].DataContext.GetType() == viewModel.GetType())
                {
                    viewToClose = this.openedWindows[i];
                    break;
                }
            }
            if(viewToClose != null)
            {
                // Closing happens after the loop because Close raises Closed, and OnClosed removes
                // the window from openedWindows.
                viewToClose.Close();
            }
        }

        /// <summary>
        ///     Opens the View of the given ViewModel as a Dialog
        /// </summary>
        /// <param name="viewModel">ViewModel of the View, which Should be opened</param>
        [DebuggerStepThrough]
        public bool? OpenDialog(ViewModelBase viewModel)
        {
            Window window = this.CreateWindow(viewModel);

            return window.ShowDialog();
        }

        /// <summary>
        ///     Opens the View of the given ViewModel as a Dialog in a given ViewModel or the MainWindow
        /// </summary>
        /// <param name="viewModel">ViewModel of the View, which Should be opened</param>
        /// <param name="parentViewModel">The Window, which should be used as the parent window object</param>
        [DebuggerStepThrough]
        public bool? OpenDialogInParent(ViewModelBase viewModel, ViewModelBase parentViewModel = null)
        {
            Window window = this.CreateWindow(viewModel);
            if(parentViewModel != null)
            {
                lock(this.openedWindows)
                {
                    // CreateWindow has already added the new window to the list, so it is excluded
                    // here. Otherwise a parent view model of the same type would make the window
                    // its own owner, which WPF rejects.
                    Window parentWindow = this.openedWindows.Find(openedWindow => openedWindow != window && openedWindow.DataContext.GetType() == parentViewModel.GetType());
                    if(parentWindow != null)
                    {
                        // If no open window matches the parent type, the owner chosen by
                        // CreateWindow stays.
                        window.Owner = parentWindow;
                    }
                }
            }
            else
            {
                // This replaces the owner picked by CreateWindow with the application's main
                // window.
                window.Owner = Application.Current.MainWindow;
            }

            return window.ShowDialog();
        }

        /// <summary>
        ///     Opens the View of the given ViewModel without a owner
        /// </summary>
        /// <param name="viewModel">ViewModel of the View, which Should be opened</param>
        [DebuggerStepThrough]
        public void OpenWindow(ViewModelBase viewModel)
        {
            Window window = this.CreateWindow(viewModel);

            window.Show();
        }

        /// <summary>
        ///     Returns the View bound to a ViewModel
        /// </summary>
        /// <param name="viewModel">ViewModel of the given View</param>
        public Control GetView(ViewModelBase viewModel)
        {
            // Each call creates a new control instance. An unregistered view model type gives null
            // here, while CreateWindow throws for it.
            lock(this.viewMap)
            {
                if(this.viewMap.ContainsKey(viewModel.GetType()))
                {
                    Control view = (Control)Activator.CreateInstance(this.viewMap[viewModel.GetType()]);
                    view.DataContext = viewModel;
                    return view;
                }
            }

            return null;
        }

        /// <summary>
        ///     Registers a mapping from the given view model type to the given window type
        /// </summary>
        /// <param name="windowType">Type of the window</param>
        /// <param name="viewModelType">Type of the view model, for which the window should be opened</param>
        public void RegisterView(Type windowType, Type viewModelType)
        {
            lock(this.viewMap)
            {
                // A second registration for the same view model type throws, so call
                // UnRegisterView before mapping it again.
                if(this.viewMap.ContainsKey(viewModelType))
                {
                    throw new ArgumentException("ViewModel already registered");
                }
                this.viewMap[viewModelType] = windowType;
            }
        }

        /// <summary>
        ///     Unregisters the mapping of the given view model type
        /// </summary>
        /// <param name="windowType">Type of the window</param>
        /// <param name="viewModelType">Type of the view model, whose mapping should be removed</param>
        public void UnRegisterView(Type windowType, Type viewModelType)
        {
            lock(this.viewMap)
            {
                // Removing a type that was never registered does nothing.
                if(this.viewMap.ContainsKey(viewModelType))
                {
                    this.viewMap.Remove(viewModelType);
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException for an unregistered view model type. Each new window is owned
        /// by the window opened most recently, so openedWindows stays in opening order and the
        /// windows stack.
        /// </summary>
        private Window CreateWindow(ViewModelBase viewModel)
        {
            Type windowType;
            lock(this.viewMap)
            {
                if(!this.viewMap.ContainsKey(viewModel.GetType()))
                {
                    throw new ArgumentException("viewModel not registered");
                }

                windowType = this.viewMap[viewModel.GetType()];
            }

            Window window = (Window)Activator.CreateInstance(windowType);
            window.DataContext = viewModel;
            // The window is removed from openedWindows only through this handler. A window that is
            // never closed stays in the list.
            window.Closed += this.OnClosed;

            lock(this.openedWindows)
            {
                if(this.openedWindows.Count > 0)
                {
                    Window foundWindow = this.openedWindows[this.openedWindows.Count - 1];
                    if(window != foundWindow)
                    {
                        window.Owner = foundWindow;
                    }
                }
                this.openedWindows.Add(window);
            }

            return window;
        }

        private void OnClosed(object sender, System.EventArgs e)
        {
            Window window = (Window)sender;

            // Detach the handler so the closed window no longer holds a reference to this service.
            window.Closed -= this.OnClosed;

            lock(this.openedWindows)
            {
                this.openedWindows.Remove(window);
            }
        }
        #endregion Methods
    }
}
