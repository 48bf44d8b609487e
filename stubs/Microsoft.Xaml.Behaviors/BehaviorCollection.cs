// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served here): the behavior collection of an element.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// The behaviors of one element: a behavior added is attached to the element, one removed is
    /// detached from it.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly List<Behavior> attached = new List<Behavior>();

        internal BehaviorCollection(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(AssociatedObject);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var behavior in attached.Except(this).ToList())
            {
                attached.Remove(behavior);
                behavior.Detach();
            }

            foreach (var behavior in this.Except(attached).ToList())
            {
                attached.Add(behavior);
                behavior.Attach(AssociatedObject);
            }
        }
    }
}
