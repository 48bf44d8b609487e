/*
 * Shows a progress bar's value as a whole-number percentage in a Label placed inside that bar's
 * visual tree. On attach, the behavior climbs from the label to the nearest ProgressBar ancestor
 * and subscribes to its ValueChanged event, and each change rewrites the label's content. If no
 * ProgressBar ancestor is found at attach time, nothing is subscribed and the label is never
 * updated.
 */
using System;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace MILATIA.Updater.V2.Client.UI.Behaviors
{
    public class ProgressBarLabelPercentageBehavior: Behavior<Label>
    {
        public static T FindVisualParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if(parentObject == null)
            {
                return null;
            }

            return parentObject is T parent? parent: FindVisualParent<T>(parentObject);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            ProgressBar parentProgressBar = FindVisualParent<ProgressBar>(this.AssociatedObject);
            if(parentProgressBar != null)
            {
                parentProgressBar.ValueChanged += this.ParentProgressBar_ValueChanged;
            }
        }

        private void ParentProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ProgressBar progressBar = sender as ProgressBar;

            // A zero Maximum would divide by zero, so the label keeps its previous text instead.
            if(progressBar.Maximum!= 0)
            {
                // Value 37.5 with Maximum 50 gives 75, shown as "75%". Convert.ToInt64 rounds to
                // the nearest integer with ties going to even, so 12.5 shows as "12%".
                this.AssociatedObject.Content = string.Format("{0}%",Convert.ToInt64((100* progressBar.Value / progressBar.Maximum))) ;
            }
        }
    }
}
