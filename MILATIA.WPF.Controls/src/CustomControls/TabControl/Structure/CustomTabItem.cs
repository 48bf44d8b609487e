/*
 * Mirrors a loading flag from the view model behind the tab's content into its own ShowLoading
 * property. When AutoSelectOnFocus is false, it also lets clicks, rather than keyboard focus,
 * select the tab. The constructors hook DataContextChanged, and the handler looks at the content's
 * DataContext: if that isn't set yet, it moves its subscription onto the content. Once an
 * IShowLoading view model appears, the handler listens to its PropertyChanged and recomputes
 * ShowLoading from ShowLoading or ShowLoadingChild. Each change of ShowLoading raises both
 * PropertyChanged and ShowLoadingChanged, and Dispose detaches the DataContextChanged handlers and
 * removes every subscriber of the two events.
 */
using MILATIA.WPF.Common.Disposable;
using MILATIA.WPF.Common.Interfaces;
using MILATIA.WPF.Controls.CustomControls.TabControl.Structure.Events;
using System;
using System.Windows;
using System.Windows.Input;

namespace MILATIA.WPF.Controls.CustomControls.TabControl.Structure
{
    public class CustomTabItem : System.Windows.Controls.TabItem, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Defaults to true; when false, OnGotKeyboardFocus skips the base handling and
        /// OnMouseLeftButtonDown selects the tab explicitly instead.
        /// </summary>
        public static readonly DependencyProperty AutoSelectOnFocusProperty = DependencyProperty.Register("AutoSelectOnFocus", typeof(bool), typeof(CustomTabItem)
            , new PropertyMetadata(true));

        public event LoadingChangedEventHandler ShowLoadingChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool showLoading;

        /// <summary>
        /// Set only by the DataContextChanged handler, to the content's DataContext when it
        /// implements IShowLoading; null otherwise and after Dispose.
        /// </summary>
        public IShowLoading DataContextViewModel { get; private set; }

        public bool ShowLoadingInHeader { get; set; } = true;

        public string OwnerPluginID { get; set; }

        public bool ShowLoading
        {
            get
            {
                return showLoading;
            }
            set
            {
                if (showLoading != value)
                {
                    showLoading = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ShowLoading)));

                    // Only reached on an actual change, so the old value is always the negation of
                    // the new one, e.g. going from false to true raises (false, true).
                    ShowLoadingChanged?.Invoke(this, new LoadingChangedEventArgs(!value, value));
                }
            }
        }

        public CustomTabItem()
        {
            DisposeManager.Register("C86A0107A44F4661974CC3131A0F0253", this);

            // ShowLoadingInHeader still holds its initializer value true here, so the subscription
            // is always made; setting the property afterwards does not remove it.
            if (ShowLoadingInHeader == true)
            {
                // Subscribe to this to hack whenever content for tab item is set.
                DataContextChanged += CustomTabItem_DataContextChanged;
            }
        }

        public CustomTabItem(string ownerPluginID)
        {
            DisposeManager.Register("C86A0107A44F4661974CC3131A0F0253", this);
            OwnerPluginID = ownerPluginID;

            if (ShowLoadingInHeader == true)
            {
                // Subscribe to this to hack whenever content for tab item is set.
                DataContextChanged += CustomTabItem_DataContextChanged;
            }
        }

        public bool AutoSelectOnFocus
        {
            get => (bool)GetValue(AutoSelectOnFocusProperty);
            set => SetValue(AutoSelectOnFocusProperty, value);
        }

        public void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.PropertyChanged?.Invoke(this, e);
        }

        public void Dispose()
        {
            // The handler is removed from both the tab item and, if the content is a
            // FrameworkElement, from the content, because the handler may have moved its
            // subscription there.
            DataContextChanged -= CustomTabItem_DataContextChanged;
            DataContextViewModel = null;

            if (this.Content is FrameworkElement)
            {
                (this.Content as FrameworkElement).DataContextChanged -= CustomTabItem_DataContextChanged;
            }

            if (ShowLoadingChanged != null)
            {
                // Removing each delegate in the invocation list leaves the event with no
                // subscribers, so the item no longer holds references to them.
                foreach (var item in ShowLoadingChanged.GetInvocationList())
                {
                    ShowLoadingChanged -= item as LoadingChangedEventHandler;
                }
            }

            if (PropertyChanged != null)
            {
                foreach (var item in PropertyChanged.GetInvocationList())
                {
                    PropertyChanged -= item as System.ComponentModel.PropertyChangedEventHandler;
                }
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // The base handling runs only with AutoSelectOnFocus on; when it is off, receiving
            // keyboard focus does nothing here.
            if (AutoSelectOnFocus)
            {
                base.OnGotKeyboardFocus(e);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // With auto-select off, a left click still selects a tab that isn't selected yet, so
            // selection follows clicks rather than focus.
            if (AutoSelectOnFocus == false && IsSelected == false)
            {
                IsSelected = true;
            }
        }

        //Needed because if ShowLoadingInHeader is true then binding is not set
        //implicit style - property is setted in Constructor
        private void CustomTabItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The content, not the tab item, is examined, because the content's DataContext is
            // where an IShowLoading view model is looked for.
            FrameworkElement innerContent = this.Content as FrameworkElement;

            // Reset first, so content whose DataContext isn't IShowLoading ends with no view model
            // and ShowLoading false.
            DataContextViewModel = null;
            ShowLoading = false;

            // If the content isn't a FrameworkElement or its DataContext is some other type,
            // neither branch runs and the subscription stays where it is, so the next DataContext
            // change is examined again.
            if (innerContent?.DataContext is IShowLoading)
            {
                DataContextViewModel = innerContent.DataContext as IShowLoading;
                // Changes to ShowLoading or ShowLoadingChild on the view model now flow into
                // CustomTabItem_ShowLoadingChanged.
                DataContextViewModel.PropertyChanged += CustomTabItem_ShowLoadingChanged;

                // Initiate ShowLoading
                ShowLoading = DataContextViewModel?.ShowLoading == true || DataContextViewModel?.ShowLoadingChild == true;

                // Unsubscribe - its no longer needed.
                DataContextChanged -= CustomTabItem_DataContextChanged;
            }
            else if (innerContent != null && innerContent.DataContext == null)
            {
                // Content exists but its DataContext isn't set yet: stop listening on the tab item
                // and wait on the content's own DataContextChanged; the remove before the add
                // keeps a single subscription if this branch runs again.
                DataContextChanged -= CustomTabItem_DataContextChanged;

                // Subscribe to innerContent.DataContextChanged
                innerContent.DataContextChanged -= CustomTabItem_DataContextChanged;
                innerContent.DataContextChanged += CustomTabItem_DataContextChanged;
            }
        }

        private void CustomTabItem_ShowLoadingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes on the view model are ignored; the tab shows loading when
            // either flag is true, e.g. ShowLoading false and ShowLoadingChild true gives true.
            if (e.PropertyName == nameof(IShowLoading.ShowLoading) || e.PropertyName == nameof(IShowLoading.ShowLoadingChild))
            {
                ShowLoading = DataContextViewModel?.ShowLoading == true || DataContextViewModel?.ShowLoadingChild == true;
            }
        }
    }
}
