// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served here): the behavior base classes the repo uses.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A piece of behavior attached to one element. It is an Animatable, so its dependency
    /// properties bind through the element it is attached to.
    /// </summary>
    public abstract class Behavior : Animatable
    {
        private readonly Type associatedType;

        protected Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches the behavior to an element of its associated type and calls OnAttached.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }

            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }

            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"The behavior attaches to {associatedType.Name} only.");
            }

            AssociatedObject = dependencyObject;
            OnAttached();
        }

        /// <summary>
        /// Calls OnDetaching and releases the element.
        /// </summary>
        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// A behavior for elements of type T.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        public new T AssociatedObject => (T)base.AssociatedObject;
    }
}
