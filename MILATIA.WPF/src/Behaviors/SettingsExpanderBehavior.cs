/*
 * Makes a group of Expanders act as an accordion when their behaviors bind VisibleExpanderTag to
 * one shared source. Each attach stamps the Expander's Tag with a new GUID string. Expanding
 * writes that Tag to VisibleExpanderTag, and every behavior whose property changes then
 * re-evaluates IsExpanded, so only the Expander whose Tag matches stays open.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
  /// <summary>
  /// Implementation of <see cref="Behavior{T}"/>, designed to attach to Expander
  /// </summary>
  public class SettingsExpanderBehavior : Behavior<Expander>
  {
    /// <summary>
    /// The empty default never equals a GUID tag, and the callback runs only when the value
    /// actually changes.
    /// </summary>
    public static readonly DependencyProperty VisibleExpanderTagProperty =
       DependencyProperty.Register("VisibleExpanderTag", typeof(string), typeof(SettingsExpanderBehavior),
           new PropertyMetadata(string.Empty, ExpanderStatusChanged));
    public string VisibleExpanderTag
    {
      get { return (string)GetValue(VisibleExpanderTagProperty); }
      set { SetValue(VisibleExpanderTagProperty, value); }
    }

    protected override void OnAttached()
    {
      base.OnAttached();
      this.AssociatedObject.Expanded += AssociatedObject_Expanded;
      this.AssociatedObject.Tag = Guid.NewGuid().ToString();
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.Expanded -= AssociatedObject_Expanded;
      base.OnDetaching();
    }

    private static void ExpanderStatusChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      if (dependencyObject is SettingsExpanderBehavior)
      {
        SettingsExpanderBehavior settingsExpanderBehavior = dependencyObject as SettingsExpanderBehavior;
        // Collapses this Expander whenever the shared tag names a different one.
        settingsExpanderBehavior.AssociatedObject.IsExpanded = settingsExpanderBehavior.VisibleExpanderTag == settingsExpanderBehavior.AssociatedObject.Tag.ToString() ? true : false;
      }
    }

    private void AssociatedObject_Expanded(object sender, RoutedEventArgs e)
    {
      if (sender is Expander)
      {
        this.VisibleExpanderTag = (sender as Expander).Tag.ToString();
      }
    }
  }
}
