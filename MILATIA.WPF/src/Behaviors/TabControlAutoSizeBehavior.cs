/*
 * Splits a TabControl's width evenly across its tabs. Loading the control forces AutoSizeTabItems
 * on. The sizing callback then divides ActualWidth by the item count and gives each TabItem that
 * share less BorderDifference. Widths are recomputed only at load and when AutoSizeTabItems
 * changes.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
  public class TabControlAutoSizeBehavior : Behavior<TabControl>
  {
    public static readonly DependencyProperty AutoSizeTabItemsProperty =
       DependencyProperty.Register("AutoSizeTabItems", typeof(bool), typeof(TabControlAutoSizeBehavior),
           new PropertyMetadata(false, OnAutoSizeTabItemsChanged));

    public bool AutoSizeTabItems
    {
      get { return (bool)GetValue(AutoSizeTabItemsProperty); }
      set { SetValue(AutoSizeTabItemsProperty, value); }
    }

    /// <summary>
    /// The amount subtracted from each equal share. A share smaller than this leaves the tab widths
    /// untouched.
    /// </summary>
    public static readonly DependencyProperty BorderDifferenceProperty =
      DependencyProperty.Register("BorderDifference", typeof(double), typeof(TabControlAutoSizeBehavior), new PropertyMetadata(1.55));

    public double BorderDifference
    {
      get { return (double)GetValue(BorderDifferenceProperty); }
      set { SetValue(BorderDifferenceProperty, value); }
    }

    protected override void OnAttached()
    {
      base.OnAttached();
      this.AssociatedObject.Loaded += AssociatedObject_Loaded;
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
      base.OnDetaching();
    }

    /// <summary>
    /// The new value is not read, so switching the property to false also resizes the tabs.
    /// </summary>
    private static void OnAutoSizeTabItemsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      if (dependencyObject is TabControlAutoSizeBehavior)
      {
        TabControlAutoSizeBehavior tabControlAutoSizeBehavior = dependencyObject as TabControlAutoSizeBehavior;

        if (tabControlAutoSizeBehavior.AssociatedObject != null && tabControlAutoSizeBehavior.AssociatedObject.Items != null)
        {
          // For example, an ActualWidth of 400 with 3 items gives 133.33, which truncates to 133,
          // so with the default of 1.55 each tab gets 131.45. With no items the division gives
          // infinity or NaN, but there are no tabs to size.
          var size = System.Math.Truncate(tabControlAutoSizeBehavior.AssociatedObject.ActualWidth / tabControlAutoSizeBehavior.AssociatedObject.Items.Count);
          if (size >= tabControlAutoSizeBehavior.BorderDifference)
          {
            foreach (TabItem tabItem in tabControlAutoSizeBehavior.AssociatedObject.Items)
            {
              tabItem.Width = size - tabControlAutoSizeBehavior.BorderDifference;
            }
          }
        }
      }
    }

    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
      // Setting a value that is already true raises no change callback, so the sizing is called
      // directly.
      if (this.AutoSizeTabItems)
        OnAutoSizeTabItemsChanged(this, new DependencyPropertyChangedEventArgs(AutoSizeTabItemsProperty, false, true));
      else
        this.AutoSizeTabItems = true;
    }
  }
}
