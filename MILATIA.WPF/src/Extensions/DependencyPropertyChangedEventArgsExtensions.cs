/*
 * Checks the type of a property change's new value.
 */
using System.Windows;

namespace MILATIA.WPF.Extensions
{
    public static class DependencyPropertyChangedEventArgsExtensions
    {
        public static bool Is<T>(this DependencyPropertyChangedEventArgs e)
        {
            return e.NewValue is T;
        }

        public static bool IsAndNotEqualsOldValue<T>(this DependencyPropertyChangedEventArgs e)
        {
            // The != compares object references, so boxed values are never the same reference. For
            // example, an old value of 5 and a new value of 5 as ints still return true.
            return (e.NewValue is T) && (e.OldValue != e.NewValue);
        }
    }
}
