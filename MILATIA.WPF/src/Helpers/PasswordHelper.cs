/*
 * Keeps PasswordBox.Password, which is not a dependency property, in step with an attached
 * Password property that can be bound. Setting Attach to true subscribes PasswordChanged, which
 * copies what the user typed into the attached property. A change to the attached property writes
 * back into the box. IsUpdating marks the copy from the box so that the write-back is skipped.
 */
namespace MILATIA.WPF.Helpers
{
    using System.Windows;
    using System.Windows.Controls;

    public class PasswordHelper
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password",
                typeof(string), typeof(PasswordHelper),
                new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach",
                typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, Attach));

        /// <summary>
        /// Set only while PasswordChanged copies the box's text out, so OnPasswordPropertyChanged
        /// knows the change came from the box itself.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool),
                typeof(PasswordHelper));

        public static void SetAttach(DependencyObject dependencyObject, bool value) => dependencyObject.SetValue(AttachProperty, value);

        public static bool GetAttach(DependencyObject dependencyObject) => (bool)dependencyObject.GetValue(AttachProperty);

        public static string GetPassword(DependencyObject dependencyObject) => (string)dependencyObject.GetValue(PasswordProperty);

        public static void SetPassword(DependencyObject dependencyObject, string value) => dependencyObject.SetValue(PasswordProperty, value);

        private static bool GetIsUpdating(DependencyObject dependencyObject) => (bool)dependencyObject.GetValue(IsUpdatingProperty);

        private static void SetIsUpdating(DependencyObject dependencyObject, bool value) => dependencyObject.SetValue(IsUpdatingProperty, value);

        /// <summary>
        /// The handler is removed while the box is written, so setting Password does not raise
        /// PasswordChanged and loop back. It is then added again in every case, which means a box
        /// whose Password property changes sends its edits back even if Attach was never set.
        /// </summary>
        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is PasswordBox)
            {
                var passwordBox = sender as PasswordBox;
                passwordBox.PasswordChanged -= PasswordChanged;

                // When the change came from typing, the box already holds this text and writing it
                // again is skipped.
                if (!GetIsUpdating(passwordBox))
                {
                    passwordBox.Password = (string)e.NewValue;
                }
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is PasswordBox)
            {
                var passwordBox = sender as PasswordBox;

                // Removing the old subscription before adding the new one keeps the handler
                // attached at most once when Attach is toggled.
                if ((bool)e.OldValue)
                {
                    passwordBox.PasswordChanged -= PasswordChanged;
                }

                if ((bool)e.NewValue)
                {
                    passwordBox.PasswordChanged += PasswordChanged;
                }
            }
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is PasswordBox)
            {
                var passwordBox = sender as PasswordBox;

                // The flag brackets the SetPassword call, so the property-changed callback that
                // runs synchronously inside it sees IsUpdating as true.
                SetIsUpdating(passwordBox, true);

                SetPassword(passwordBox, passwordBox.Password);

                SetIsUpdating(passwordBox, false);
            }
        }
    }
}
