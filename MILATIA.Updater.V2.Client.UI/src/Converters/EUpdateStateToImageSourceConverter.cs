using System;
using System.Globalization;
using System.Windows.Data;
using MILATIA.Updater.V2.Common.DataType.Constants;

namespace MILATIA.Updater.V2.Client.UI.Converters
{
    /// <summary>
    /// Same as EStateToImageSourceConverter, but with no warning icon. Every state except the failed
    /// (Error, DownloadFailed) and the finished ones (Finished, Completed), including None, shows the
    /// in-progress icon.
    /// </summary>
    public class EUpdateStateToImageSourceConverter: IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is EUpdateState state)
            {
                switch(state)
                {
                    case EUpdateState.Error:
                    case EUpdateState.DownloadFailed:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Error.png";
                    case EUpdateState.Finished:
                    case EUpdateState.Completed:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Success.png";
                    default:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/InProgress.png";
                }
            }
            // Input that is not an EUpdateState, including null, gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion Methods
    }
}
