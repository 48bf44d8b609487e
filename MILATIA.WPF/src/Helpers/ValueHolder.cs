/*
 * A Freezable holding one string dependency property, Value; CreateInstanceCore returns a new
 * ValueHolder so that cloning and freezing can copy it.
 */
namespace MILATIA.WPF.Helpers
{
    using System.Windows;

    public class ValueHolder : Freezable
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ValueHolder));

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ValueHolder();
        }
    }
}
