using System;
using System.Collections.Generic;
using MILATIA.Updater.V2.Client.UI.Interfaces;
using MILATIA.Updater.V2.Client.UI.Language;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper.Command;

namespace MILATIA.Updater.V2.Client.UI.ViewModel.Message
{
    /// <summary>
    /// Backs the message window: a title, the message, details (e.g. the exception; may be empty),
    /// the buttons and the icon. After the window closes, Result holds the button pressed, or Close
    /// when the window was closed some other way.
    /// </summary>
    public class MessageViewModel : ViewModelBase
    {
        #region Constructors

        public MessageViewModel(string title, string message, string details, WPFMessageBoxButtons buttons, WPFMessageBoxImage image)
        {
            Title = title;
            Message = message;
            Details = details;
            Buttons = buttons;
            Image = image;
            Result = WPFMessageBoxResult.Close;
            ButtonCommand = new RelayCommandGeneric<object>(ButtonExecute);
            CurrentTranslations = LanguageManager.CurrentTranslations;
        }

        #endregion Constructors

        #region Properties

        public WPFMessageBoxButtons Buttons { get; private set; }

        /// <summary>
        /// Takes the name of a <see cref="WPFMessageBoxResult"/> as its parameter.
        /// </summary>
        public RelayCommandGeneric<object> ButtonCommand { get; private set; }

        public Dictionary<int, string> CurrentTranslations { get; private set; }

        public string Details { get; private set; }

        public bool HasDetails => !string.IsNullOrEmpty(Details);

        public WPFMessageBoxImage Image { get; private set; }

        /// <summary>
        /// Pack path of the icon: the error, warning and success images for Error, Alert and OK, none
        /// for the others.
        /// </summary>
        public string ImageSource
        {
            get
            {
                switch (Image)
                {
                    case WPFMessageBoxImage.Error:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Error.png";
                    case WPFMessageBoxImage.Alert:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Warning.png";
                    case WPFMessageBoxImage.OK:
                        return "/MILATIA.Updater.V2.Client.UI;component/Resources/Images/Success.png";
                    default:
                        return null;
                }
            }
        }

        public string Message { get; private set; }

        public WPFMessageBoxResult Result { get; private set; }

        public bool ShowCancel => Buttons == WPFMessageBoxButtons.YesNoCancel || Buttons == WPFMessageBoxButtons.OKCancel;

        public bool ShowClose => Buttons == WPFMessageBoxButtons.OKClose || Buttons == WPFMessageBoxButtons.Close;

        public bool ShowNo => Buttons == WPFMessageBoxButtons.YesNo || Buttons == WPFMessageBoxButtons.YesNoCancel;

        public bool ShowOk => Buttons == WPFMessageBoxButtons.OK || Buttons == WPFMessageBoxButtons.OKCancel || Buttons == WPFMessageBoxButtons.OKClose;

        public bool ShowYes => ShowNo;

        public string Title { get; private set; }

        #endregion Properties

        #region Methods

        private void ButtonExecute(object result)
        {
            Result = (WPFMessageBoxResult)System.Enum.Parse(typeof(WPFMessageBoxResult), Convert.ToString(result));
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }

        #endregion Methods
    }
}
