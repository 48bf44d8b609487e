namespace MILATIA.WPF.Adorners
{
    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    /// An adorner over a header element; VisualTreeHelpers keeps them in a weak cache per container.
    /// </summary>
    public class HeaderAdorner : Adorner
    {
        public HeaderAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }
    }
}
