/*
 * Gives TextBoxes an attached IsTripleClickSelectAllMode switch that manages behaviors through the
 * Interaction behavior collection. When the value changes on a TextBox, a
 * TextBoxTripleClickSelectAllBehavior is added if the switch is on and none is present. It is
 * removed if the switch is off and one is present. A new TextBoxCounterBehavior is then added on
 * every change, either way.
 */
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows;

namespace MILATIA.WPF.Behaviors
{
  public static class TextBoxAttachedProperty
  {
    public static readonly DependencyProperty IsTripleClickSelectAllModeProperty =
      DependencyProperty.RegisterAttached("IsTripleClickSelectAllMode", typeof(bool),
                                          typeof(TextBoxAttachedProperty),
                                          new UIPropertyMetadata(false, OnPropertyIsSingleClickEditModeChanged));

    public static bool GetIsTripleClickSelectAllMode(DependencyObject dependencyObject)
    {
      return (bool)dependencyObject.GetValue(IsTripleClickSelectAllModeProperty);
    }

    public static void SetIsTripleClickSelectAllMode(DependencyObject dependencyObject, bool value)
    {
      dependencyObject.SetValue(IsTripleClickSelectAllModeProperty, value);
    }

    private static void OnPropertyIsSingleClickEditModeChanged(DependencyObject dependencyObject,
                                                               DependencyPropertyChangedEventArgs e)
    {
      // Other element types are ignored, so the property has no effect on them.
      if (!(dependencyObject is System.Windows.Controls.TextBox)) return;
      var isTripleClickSelectAllMode = GetIsTripleClickSelectAllMode(dependencyObject);

      var behaviorCollection = Interaction.GetBehaviors(dependencyObject);

      // SingleOrDefault yields null when no such behavior is present and throws if more than one
      // is.
      var textEnterToNextFocusBehavior = (behaviorCollection != null && behaviorCollection.Count > 0) ? behaviorCollection
                                                                  .SingleOrDefault(x => x is TextBoxTripleClickSelectAllBehavior) :
                                                                  null;
      if (textEnterToNextFocusBehavior != null && isTripleClickSelectAllMode == false)
      {
        behaviorCollection.Remove(textEnterToNextFocusBehavior);
      }
      else if (textEnterToNextFocusBehavior == null && isTripleClickSelectAllMode)
      {
        textEnterToNextFocusBehavior = new TextBoxTripleClickSelectAllBehavior();
        behaviorCollection.Add(textEnterToNextFocusBehavior);
      }

      // This runs for every change that gets this far, including a switch to false, and does not
      // check for an existing counter.
      Behavior counterBehaviour = new TextBoxCounterBehavior();
      behaviorCollection.Add(counterBehaviour);
    }
  }
}
