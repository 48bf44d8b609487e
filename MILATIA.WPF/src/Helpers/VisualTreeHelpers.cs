/*
 * Static helpers that search a WPF visual tree, either down from an element or up from it, for
 * elements chosen by type, by name, by a predicate or by a set of types. They also look up an
 * attached behavior and a header adorner held through a weak reference. Every downward search is
 * depth-first in pre-order: a child is tested, then its whole subtree is searched, then the next
 * sibling. The methods returning IEnumerable are lazy iterators, so the tree is only walked as the
 * caller enumerates. Upward searches call VisualTreeHelper.GetParent repeatedly until a match or
 * the root is reached.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;
using MILATIA.WPF.Adorners;

namespace MILATIA.WPF.Helpers
{
    public static class VisualTreeHelpers
    {
        /// <summary>
        /// Returns the first behavior attached to the element that is a T, typed as Behavior, so
        /// callers still have to cast it. A null element or no match gives null.
        /// </summary>
        public static Behavior GetBehavior<T>(FrameworkElement frameworkElement)
        {
            if (frameworkElement != null)
            {
                foreach (var behavior in Interaction.GetBehaviors(frameworkElement))
                {
                    if (behavior is T)
                    {
                        return behavior;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the container is null, when the dictionary is null or lacks the key,
        /// or when the weakly held adorner has already been collected.
        /// </summary>
        public static HeaderAdorner GetHeaderAdorner<T>(T container, Dictionary<T, System.WeakReference<HeaderAdorner>> items)
        {
            HeaderAdorner headerAdorner = null;

            // When items is null, the null-conditional gives null rather than false, and comparing
            // it with true keeps that case out.
            if (container != null && items?.ContainsKey(container) == true)
            {
                // A collected target leaves headerAdorner null, so the caller sees the same result
                // as a missing entry.
                items[container].TryGetTarget(out headerAdorner);
            }

            return headerAdorner;
        }

        /// <summary>
        /// Lazily yields every descendant that is a T in pre-order; the starting object itself is
        /// never yielded. Each level of depth adds one nested iterator that every yielded item
        /// passes through.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject != null)
            {
                // The child count is read again on each pass of the loop, unlike the
                // FindFrameworkElementChildren overloads, which read it once.
                for (var index = 0; index < VisualTreeHelper.GetChildrenCount(dependencyObject); index++)
                {
                    var child = VisualTreeHelper.GetChild(dependencyObject, index);

                    if (child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (var childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields each descendant matching any of the three types, in pre-order. The
        /// visibility and enabled filters apply only to the element being yielded: the search still
        /// goes into the subtree of a hidden or disabled element. For example, with checkVisible
        /// set, a Visible TextBox inside a Collapsed Grid is still yielded.
        /// </summary>
        public static IEnumerable<FrameworkElement> FindFrameworkElementChildren<TOne, TTwo, TThree>(DependencyObject dependencyObject, bool checkVisible = false, bool checkEnabled = false)
            where TOne : FrameworkElement where TTwo : FrameworkElement where TThree : FrameworkElement
        {
            if (dependencyObject != null)
            {
                var childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
                for (var index = 0; index < childrenCount; index++)
                {
                    var child = VisualTreeHelper.GetChild(dependencyObject, index);

                    if (child is TOne || child is TTwo || child is TThree)
                    {
                        // The cast cannot give null here, because every type parameter is
                        // constrained to FrameworkElement. Only the element's own Visibility value
                        // is compared, so Hidden and Collapsed are both skipped.
                        if (!checkVisible || (child as FrameworkElement).Visibility == Visibility.Visible)
                        {
                            if (!checkEnabled || (child as FrameworkElement).IsEnabled)
                            {
                                yield return (FrameworkElement)child;
                            }
                        }
                    }

                    // The recursion passes the same flags on, so the filters apply at every depth.
                    foreach (var childOfChild in FindFrameworkElementChildren<TOne, TTwo, TThree>(child, checkVisible, checkEnabled))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk and filters as the three-type overload, matching any of five types.
        /// </summary>
        public static IEnumerable<FrameworkElement> FindFrameworkElementChildren<TOne, TTwo, TThree, TFour, TFive>(DependencyObject dependencyObject, bool checkVisible = false, bool checkEnabled = false)
            where TOne : FrameworkElement where TTwo : FrameworkElement where TThree : FrameworkElement where TFour : FrameworkElement where TFive : FrameworkElement
        {
            if (dependencyObject != null)
            {
                var childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
                for (var index = 0; index < childrenCount; index++)
                {
                    var child = VisualTreeHelper.GetChild(dependencyObject, index);

                    if (child is TOne || child is TTwo || child is TThree || child is TFour || child is TFive)
                    {
                        if (!checkVisible || (child as FrameworkElement).Visibility == Visibility.Visible)
                        {
                            if (!checkEnabled || (child as FrameworkElement).IsEnabled)
                            {
                                yield return (FrameworkElement)child;
                            }
                        }
                    }

                    foreach (var childOfChild in FindFrameworkElementChildren<TOne, TTwo, TThree, TFour, TFive>(child, checkVisible, checkEnabled))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk and filters as the three-type overload, matching any of six types.
        /// </summary>
        public static IEnumerable<FrameworkElement> FindFrameworkElementChildren<TOne, TTwo, TThree, TFour, TFive, TSix>(DependencyObject dependencyObject, bool checkVisible = false, bool checkEnabled = false)
            where TOne : FrameworkElement where TTwo : FrameworkElement where TThree : FrameworkElement where TFour : FrameworkElement where TFive : FrameworkElement where TSix : FrameworkElement
        {
            if (dependencyObject != null)
            {
                var childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
                for (var index = 0; index < childrenCount; index++)
                {
                    var child = VisualTreeHelper.GetChild(dependencyObject, index);

                    if (child is TOne || child is TTwo || child is TThree || child is TFour || child is TFive || child is TSix)
                    {
                        if (!checkVisible || (child as FrameworkElement).Visibility == Visibility.Visible)
                        {
                            if (!checkEnabled || (child as FrameworkElement).IsEnabled)
                            {
                                yield return (FrameworkElement)child;
                            }
                        }
                    }

                    foreach (var childOfChild in FindFrameworkElementChildren<TOne, TTwo, TThree, TFour, TFive, TSix>(child, checkVisible, checkEnabled))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk and filters as the three-type overload, matching any of seven types.
        /// </summary>
        public static IEnumerable<FrameworkElement> FindFrameworkElementChildren<TOne, TTwo, TThree, TFour, TFive, TSix, TSeven>(DependencyObject dependencyObject, bool checkVisible = false, bool checkEnabled = false)
            where TOne : FrameworkElement where TTwo : FrameworkElement where TThree : FrameworkElement where TFour : FrameworkElement where TFive : FrameworkElement where TSix : FrameworkElement where TSeven : FrameworkElement
        {
            if (dependencyObject != null)
            {
                var childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
                for (var index = 0; index < childrenCount; index++)
                {
                    var child = VisualTreeHelper.GetChild(dependencyObject, index);

                    if (child is TOne || child is TTwo || child is TThree || child is TFour || child is TFive || child is TSix || child is TSeven)
                    {
                        if (!checkVisible || (child as FrameworkElement).Visibility == Visibility.Visible)
                        {
                            if (!checkEnabled || (child as FrameworkElement).IsEnabled)
                            {
                                yield return (FrameworkElement)child;
                            }
                        }
                    }

                    foreach (var childOfChild in FindFrameworkElementChildren<TOne, TTwo, TThree, TFour, TFive, TSix, TSeven>(child, checkVisible, checkEnabled))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the nearest ancestor that is a T; the starting element itself is never returned.
        /// Reaching the root without a match gives null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child); ;

            if (parent == null)
            {
                return null;
            }
            else
            {
                T dependencyObject = parent as T;

                if (dependencyObject == null)
                {
                    // Recurses one level up for each ancestor that does not match, so the depth of
                    // recursion equals the distance to the match or to the root.
                    return FindVisualParent<T>(parent);
                }

                return dependencyObject;
            }
        }

        /// <summary>
        /// Returns the first T found in pre-order, so a match deep under an earlier child wins over
        /// a direct later child. For example, with children A (a Border holding a TextBox) and B (a
        /// TextBox), FindVisualChild&lt;TextBox&gt; returns the TextBox inside A. Any exception
        /// raised during the walk is swallowed and gives null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            try
            {
                if (parent == null)
                {
                    return null;
                }

                for (var index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
                {
                    var child = VisualTreeHelper.GetChild(parent, index);

                    T dependencyObject = child as T;
                    if (dependencyObject == null)
                    {
                        // A child that is not a T has its whole subtree searched before the next
                        // sibling is looked at.
                        dependencyObject = FindVisualChild<T>(child);
                    }

                    if (dependencyObject != null)
                    {
                        return dependencyObject;
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Compares each descendant's Name property with the given name in pre-order and stops at
        /// the first element whose name matches. If that element is not a T, the result is null;
        /// the search does not go on to later elements with the same name.
        /// </summary>
        public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child != null)
                {
                    if (child.GetValue(FrameworkElement.NameProperty) as string == name)
                    {
                        return child as T;
                    }
                    // Reached only when this child's name did not match, so the child's subtree is
                    // searched before its siblings.
                    T returnVal = FindVisualChildByName<T>(child, name);

                    if (returnVal != null)
                    {
                        return returnVal;
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Walks up to the nearest ancestor that is a T and returns null at the root, because
        /// casting a null parent to T gives null. Each ancestor on the way is cast to
        /// FrameworkElement, so an ancestor of another type makes the cast throw; the catch turns
        /// that into null.
        /// </summary>
        public static T GetAncestorOfType<T>(FrameworkElement child) where T : FrameworkElement
        {
            try
            {
                var parent = VisualTreeHelper.GetParent(child);

                if (parent != null && !(parent is T))
                    return GetAncestorOfType<T>((FrameworkElement)parent);

                return (T)parent;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Extension method that returns the first descendant in pre-order that is a T and
        /// satisfies the condition. The condition is never invoked on the starting element itself.
        /// A null element gives null.
        /// </summary>
        public static T FindDescendant<T>(this DependencyObject element, System.Predicate<T> condition) where T : DependencyObject
        {
            T result = null;

            if (element is not null)
            {
                var amountOfChildren = VisualTreeHelper.GetChildrenCount(element);

                for (var i = 0; i < amountOfChildren; i++)
                {
                    var child = VisualTreeHelper.GetChild(element, i);
                    var current = child as T;

                    // A child that is a T but fails the condition falls through, and its subtree
                    // is still searched.
                    if (current is not null && condition.Invoke(current))
                    {
                        result = current;

                        break;
                    }

                    // result is overwritten on every pass, but it is only non-null when a match
                    // was found, and the loop breaks at once in that case, so a found match is
                    // never lost.
                    result = child.FindDescendant(condition);
                    if (result is not null)
                    {
                        break;
                    }
                }
            }

            return result;
        }
    }
}
