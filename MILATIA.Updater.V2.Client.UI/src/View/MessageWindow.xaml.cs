using System.Windows;

namespace MILATIA.Updater.V2.Client.UI.View
{
    /// <summary>
    /// Shows a message of the updater (MessageViewModel) with its icon, details and buttons.
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            InitializeComponent();
        }
    }
}
