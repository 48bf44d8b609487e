namespace MILATIA.WPF.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// The spinner input control that SpinnerEnterCommandBehavior attaches to.
    /// </summary>
    public class SpinnerUC : UserControl
    {
    }
}
