/*
 * Attached properties that move keyboard focus to an element when requested. Setting Focus to true
 * focuses the element right away if it is enabled and visible, then resets the property to false.
 * Setting FocusAsync to true queues the focus and its reset through BackgroundWorkerHelper at the
 * priority stored in FocusAsyncDispatcherPriority, which defaults to Render. FocusOnLoaded hooks a
 * Loaded handler that focuses the element each time it loads while enabled and visible. Both
 * request properties bind two-way by default and update their source on change, so the reset flows
 * back to a bound source and the same request can be raised again.
 */
using MILATIA.WPF.Helpers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace MILATIA.WPF.Behaviors
{
    public static class FocusBehavior
    {
        public static readonly DependencyProperty FocusProperty =
            DependencyProperty.RegisterAttached(
                "Focus",
                typeof(bool),
                typeof(FocusBehavior),
                new FrameworkPropertyMetadata(
                    false,
                    OnFocusPropertyChanged)
                {
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    BindsTwoWayByDefault = true
                });

        public static readonly DependencyProperty FocusAsyncProperty =
            DependencyProperty.RegisterAttached(
                "FocusAsync",
                typeof(bool),
                typeof(FocusBehavior),
                new FrameworkPropertyMetadata(
                    false,
                    OnFocusAsyncPropertyChanged)
                {
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    BindsTwoWayByDefault = true
                });

        public static readonly DependencyProperty FocusAsyncDispatcherPriorityProperty =
            DependencyProperty.RegisterAttached(
                "FocusAsyncDispatcherPriority",
                typeof(DispatcherPriority),
                typeof(FocusBehavior),
                new PropertyMetadata(
                    DispatcherPriority.Render));

        public static readonly DependencyProperty FocusOnLoadedProperty =
            DependencyProperty.RegisterAttached(
                "FocusOnLoaded",
                typeof(bool),
                typeof(FocusBehavior),
                new PropertyMetadata(
                    false,
                    OnFocusOnLoadedPropertyChanged));

        /// <summary>
        /// The accessors accept any UIElement, but every change callback acts only on a
        /// FrameworkElement; setting these properties on another element does nothing.
        /// </summary>
        public static bool GetFocus(UIElement uiElement)
        {
            return (bool)uiElement.GetValue(FocusProperty);
        }

        public static void SetFocus(UIElement uiElement, bool value)
        {
            uiElement.SetValue(FocusProperty, value);
        }

        public static bool GetFocusAsync(UIElement uiElement)
        {
            return (bool)uiElement.GetValue(FocusAsyncProperty);
        }

        public static void SetFocusAsync(UIElement uiElement, bool value)
        {
            uiElement.SetValue(FocusAsyncProperty, value);
        }

        public static DispatcherPriority GetFocusAsyncDispatcherPriority(UIElement uiElement)
        {
            return (DispatcherPriority)uiElement.GetValue(FocusAsyncDispatcherPriorityProperty);
        }

        public static void SetFocusAsyncDispatcherPriority(UIElement uiElement, DispatcherPriority value)
        {
            uiElement.SetValue(FocusAsyncDispatcherPriorityProperty, value);
        }

        public static bool GetFocusOnLoaded(FrameworkElement frameworkElement)
        {
            return (bool)frameworkElement.GetValue(FocusOnLoadedProperty);
        }

        public static void SetFocusOnLoaded(FrameworkElement frameworkElement, bool value)
        {
            frameworkElement.SetValue(FocusOnLoadedProperty, value);
        }

        /// <summary>
        /// The reset to false raises this callback again and is ignored by the NewValue check.
        /// </summary>
        private static void OnFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = d as FrameworkElement;
            if (uiElement != null && (bool)e.NewValue)
            {
                if (uiElement.IsEnabled && uiElement.IsVisible)
                {
                    uiElement.Focus();
                }

                // Reset even when focus was skipped, so a request made while the element is
                // disabled or hidden is dropped rather than kept.
                SetFocus(uiElement, false);
            }
        }

        private static void OnFocusAsyncPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = d as FrameworkElement;
            if (uiElement != null && (bool)e.NewValue)
            {
                // Unlike Focus, no enabled or visible check is made before focusing; the priority
                // is read when the request is made.
                BackgroundWorkerHelper.RunTaskOnMainThreadAsync(() =>
                {
                    uiElement.Focus();
                    // Until this queued reset runs the property stays true, so setting true again
                    // before then is not a change and raises no callback.
                    SetFocusAsync(uiElement, false);
                }, GetFocusAsyncDispatcherPriority(uiElement));
            }
        }

        private static void OnFocusOnLoadedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = d as FrameworkElement;
            if (frameworkElement != null && e.OldValue != e.NewValue)
            {
                if ((bool)e.NewValue)
                {
                    // Setting false unhooks the handler; a true while it is already true is not a
                    // change and cannot hook it twice.
                    frameworkElement.Loaded += FrameworkElement_Loaded;
                }
                else
                {
                    frameworkElement.Loaded -= FrameworkElement_Loaded;
                }
            }
        }

        private static void FrameworkElement_Loaded(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            // An element disabled or hidden when Loaded fires is not focused, and nothing retries
            // later.
            if (frameworkElement == null || !frameworkElement.IsEnabled || !frameworkElement.IsVisible)
            {
                return;
            }

            frameworkElement.Focus();
        }
    }
}
