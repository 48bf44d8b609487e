/*
 * Turns an EUpdateState into the status text shown for an update step, folding related states onto
 * one label, such as Error and DownloadFailed both reading "Finished with error". None maps to an
 * empty string. Null comes back for input that is not an EUpdateState and for any state the switch
 * does not list. ConvertBack always returns null, so the binding runs one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MILATIA.Updater.V2.Common.DataType.Constants;

namespace MILATIA.Updater.V2.Client.UI.Converters
{
    public class UpdateStateToStringConverter: IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is EUpdateState state)
            {
                switch (state)
                {
                    // Updating shares the Copying text, so the two states look the same on screen.
                    case EUpdateState.Copying:
                    case EUpdateState.Updating:
                        return "Copying";
                    case EUpdateState.Deleting:
                    case EUpdateState.CleanUp:
                        return "Deleting old files";
                    case EUpdateState.Downloading:
                        return "Downloading";
                    case EUpdateState.Error:
                    case EUpdateState.DownloadFailed:
                        return "Finished with error";
                    case EUpdateState.Finished:
                    case EUpdateState.Completed:
                        return "Finished";
                    // Plain Installing also shows the third-party text.
                    case EUpdateState.Installing:
                    case EUpdateState.InstallingThirdPartySoftware:
                        return "Installing third party components";
                    case EUpdateState.None:
                        return string.Empty;
                    case EUpdateState.Unzipping:
                        return "Unzipping";
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion Methods
    }
}
