using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Next.Shell.View.Helpers
{
    /// <summary>
    /// Makes a RichTextBox's document bindable as RTF text: each new value replaces the document.
    /// </summary>
    public static class RichTextBoxHelper
    {
        public static readonly DependencyProperty RtfProperty =
            DependencyProperty.RegisterAttached("Rtf", typeof(string), typeof(RichTextBoxHelper), new PropertyMetadata(null, OnRtfChanged));

        public static string GetRtf(DependencyObject dependencyObject) => (string)dependencyObject.GetValue(RtfProperty);

        public static void SetRtf(DependencyObject dependencyObject, string value) => dependencyObject.SetValue(RtfProperty, value);

        private static void OnRtfChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is RichTextBox richTextBox)
            {
                richTextBox.Document = new FlowDocument();

                if (e.NewValue is string rtf && rtf.Length > 0)
                {
                    // RTF is 8-bit text: its bytes in the system's ANSI code page are what the file held.
                    using (var stream = new MemoryStream(Encoding.Default.GetBytes(rtf)))
                    {
                        new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd).Load(stream, DataFormats.Rtf);
                    }
                }
            }
        }
    }
}
