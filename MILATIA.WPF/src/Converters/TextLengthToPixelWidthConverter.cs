namespace MILATIA.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// Measures a text: values are the text and the font size (as text or number); the result is
    /// the width in pixels the text takes in the system's message font.
    /// </summary>
    public class TextLengthToPixelWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var text = values?.Length > 0 ? values[0]?.ToString() ?? string.Empty : string.Empty;
            var fontSize = values?.Length > 1 ? System.Convert.ToDouble(values[1], culture) : SystemFonts.MessageFontSize;

            var formattedText = new FormattedText(text, culture, FlowDirection.LeftToRight,
                new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                fontSize, Brushes.Black);

            return formattedText.WidthIncludingTrailingWhitespace;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
