/*
 * Setting RemoveFocus to true calls Keyboard.ClearFocus, which clears keyboard focus for the whole
 * application and not only for the attached element. The behavior never sets the property back to
 * false, so it has to become false again before another true can trigger the callback.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class RemoveFocusBehavior : Behavior<FrameworkElement>
    {
        #region Dependency properties
        public static readonly DependencyProperty RemoveFocusProperty = DependencyProperty.Register("RemoveFocus", typeof(bool),
         typeof(RemoveFocusBehavior), new PropertyMetadata(false, OnRemoveFocusPropertyChanged));
        #endregion


        #region Properties
        public bool RemoveFocus
        {
            get { return (bool)GetValue(RemoveFocusProperty); }
            set { SetValue(RemoveFocusProperty, value); }
        }
        #endregion

        private static void OnRemoveFocusPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                Keyboard.ClearFocus();
            }
        }
    }
}
