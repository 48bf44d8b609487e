using System.Windows.Controls;

namespace Next.Shell.Controls
{
    /// <summary>
    /// The shell's text box, for the path of the folder picker.
    /// </summary>
    public class TextBoxCustomControl : TextBox
    {
    }
}
