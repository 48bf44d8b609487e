/*
 * Maps an EState value to a pack URI path of a status image for WPF bindings. Error, Finished and
 * Warning each get their own icon, and every other state falls through to the in-progress icon.
 * Input that is not an EState yields null, and ConvertBack always returns null, so the conversion
 * works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MILATIA.Updater.V2.Common.DataType.Constants;

namespace MILATIA.Updater.V2.Client.UI.Converters
{
    public class EStateToImageSourceConverter: IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is EState state)
            {
                switch(state)
                {
                    case EState.Error:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Error.png";
                    case EState.Finished:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Success.png";
                    case EState.Warning:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Warning.png";
                    default:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/InProgress.png";
                }
            }
            // Also reached for a null binding value, because the type pattern never matches null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion Methods
    }
}
