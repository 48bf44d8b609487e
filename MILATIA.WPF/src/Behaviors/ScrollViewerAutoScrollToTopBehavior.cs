using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class ScrollViewerAutoScrollToTopBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// The callback runs only when the value changes, so this property acts as a trigger that
        /// the bound source must set back to false before reuse.
        /// </summary>
        public static readonly DependencyProperty ScrollToTopProperty = DependencyProperty.Register("ScrollToTop", typeof(bool), typeof(ScrollViewerAutoScrollToTopBehavior),
            new FrameworkPropertyMetadata(false, OnScrollToTopChanged));

        public bool ScrollToTop
        {
            get { return (bool)GetValue(ScrollToTopProperty); }
            set { SetValue(ScrollToTopProperty, value); }
        }

        /// <summary>
        /// Scrolls the attached ScrollViewer to the top only when the value turns true. Setting it
        /// to false does nothing, and this class never resets it.
        /// </summary>
        private static void OnScrollToTopChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool && e.OldValue is bool &&
             (bool)e.NewValue && ((bool)e.NewValue != (bool)e.OldValue)
             && dependencyObject is ScrollViewerAutoScrollToTopBehavior)
            {
                (dependencyObject as ScrollViewerAutoScrollToTopBehavior).AssociatedObject.ScrollToTop();
            }
        }

    }
}
