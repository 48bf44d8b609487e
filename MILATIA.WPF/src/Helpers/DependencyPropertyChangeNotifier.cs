/*
 * Turns changes of any dependency property on any object into a plain .NET event. The constructor
 * binds the watched property one way into this object's own Value, so every change at the source
 * passes through OnValuePropertyChanged, which raises ValueChanged for subscribers.
 */
namespace MILATIA.WPF.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class DependencyPropertyChangeNotifier : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(DependencyPropertyChangeNotifier), new FrameworkPropertyMetadata(null, OnValuePropertyChanged));

        /// <summary>
        /// The binding path is built from the DependencyProperty itself rather than from a name, so
        /// attached properties can also be watched.
        /// </summary>
        public DependencyPropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
        {
            Binding binding = new Binding();
            binding.Path = new PropertyPath(property);
            binding.Mode = BindingMode.OneWay;
            binding.Source = propertySource;
            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        public event EventHandler ValueChanged;

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Static callback for Value; it forwards to the instance that changed so that instance
        /// raises its own ValueChanged event.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DependencyPropertyChangeNotifier)?.RaiseValueChanged();
        }

        private void RaiseValueChanged()
        {
            this.ValueChanged?.Invoke(this, new EventArgs());
        }
    }
}
