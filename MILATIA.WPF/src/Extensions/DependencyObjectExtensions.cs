/*
 * Runs the action on the object only when the object is a T, the action is not null and the
 * condition is true.
 */
using System;
using System.Windows;

namespace MILATIA.WPF.Extensions
{
    public static class DependencyObjectExtensions
    {
        public static void Handle<T>(this DependencyObject obj, Action<T> action, bool condition) where T : DependencyObject
        {
            if (obj is T && action != null && condition)
            {
                action?.Invoke(obj as T);
            }
        }
    }
}
