/*
 * Maps view model types to window types, then builds each window on demand and tracks it until it
 * closes. RegisterView has to run first for the view model's exact runtime type, since base types
 * and interfaces are not searched. CreateWindow records each new window in openedWindows, and
 * OnClosed removes it again. FindWindow searches that list, so CloseWindow and SetWindowVisibility
 * only reach windows opened through this service that are still open.
 */
namespace MILATIA.WPF.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using MILATIA.WPF.Interfaces.Service;

    /// <summary>
    /// Creates the window registered for a view model's type, with the view model as its
    /// DataContext, and keeps the open windows to find them again by their view model. Every call
    /// runs on the application's UI thread.
    /// </summary>
    public class ViewService : IViewService
    {
        /// <summary>
        /// Keyed by view model type; registering the same view model type again replaces its window
        /// type.
        /// </summary>
        private readonly Dictionary<Type, Type> viewMap = new Dictionary<Type, Type>();
        /// <summary>
        /// The same view model can appear in several windows here at once; lookups pick the newest
        /// of them.
        /// </summary>
        private readonly List<Window> openedWindows = new List<Window>();

        public void RegisterView(Type windowType, Type viewModelType)
        {
            lock (viewMap)
            {
                viewMap[viewModelType] = windowType;
            }
        }

        public bool? OpenDialog(object viewModel, Window owner = null)
        {
            return OnUiThread(() =>
            {
                var window = CreateWindow(viewModel);
                if (owner != null)
                {
                    window.Owner = owner;
                }

                return window.ShowDialog();
            });
        }

        public bool? OpenDialogInParent(object viewModel, object parentViewModel = null, double? width = null, double? height = null)
        {
            return OnUiThread(() =>
            {
                var window = CreateWindow(viewModel);
                // Uses the parent's newest open window, falling back to the main window when the
                // parent has none or no parent is given.
                var owner = parentViewModel == null ? null : FindWindow(parentViewModel);
                owner = owner ?? Application.Current.MainWindow;
                // WPF makes the first window created the main window, so the new window can be its
                // own candidate owner; setting that, or an owner not yet shown, would throw.
                if (owner != null && owner != window && owner.IsLoaded)
                {
                    window.Owner = owner;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }

                // These run after construction, so they override any size set in the window's
                // markup.
                if (width.HasValue)
                {
                    window.Width = width.Value;
                }

                if (height.HasValue)
                {
                    window.Height = height.Value;
                }

                // Blocks until the window closes, by which time OnClosed has already removed it
                // from openedWindows.
                return window.ShowDialog();
            });
        }

        public void CloseWindow(object viewModel)
        {
            OnUiThread(() =>
            {
                FindWindow(viewModel)?.Close();
                return null;
            });
        }

        public void SetWindowVisibility(object viewModel, bool isVisible)
        {
            OnUiThread(() =>
            {
                var window = FindWindow(viewModel);
                if (window != null)
                {
                    // Hidden does not close the window, so it stays in openedWindows and later
                    // calls still find it.
                    window.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;
                }

                return null;
            });
        }

        /// <summary>
        /// Void callers return null through this. Without an Application it runs on the calling
        /// thread; otherwise Invoke waits for the UI thread and rethrows its exceptions.
        /// </summary>
        private static bool? OnUiThread(Func<bool?> action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            return dispatcher == null || dispatcher.CheckAccess() ? action() : dispatcher.Invoke(action);
        }

        private Window CreateWindow(object viewModel)
        {
            Type windowType;
            lock (viewMap)
            {
                // A null view model throws NullReferenceException here, and an unregistered type
                // throws before any window exists.
                if (!viewMap.TryGetValue(viewModel.GetType(), out windowType))
                {
                    throw new ArgumentException("No view is registered for " + viewModel.GetType().FullName);
                }
            }

            // The window type needs a public parameterless constructor.
            var window = (Window)Activator.CreateInstance(windowType);
            window.DataContext = viewModel;
            // Subscribing before tracking means every tracked window gets removed when it closes.
            window.Closed += OnClosed;
            lock (openedWindows)
            {
                openedWindows.Add(window);
            }

            return window;
        }

        private Window FindWindow(object viewModel)
        {
            lock (openedWindows)
            {
                // Compares by reference, so Equals overrides on view models do not matter.
                return openedWindows.LastOrDefault(window => ReferenceEquals(window.DataContext, viewModel));
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.Closed -= OnClosed;
            lock (openedWindows)
            {
                openedWindows.Remove(window);
            }
        }
    }
}
