/*
 * Loads the splash image once, at construction, by reading the file named by
 * ConfigBase.ClientSplashScreen from the application base directory into bytes through DataShield,
 * and exposes those bytes as a read-only property.
 */
using System;
using System.IO;
using MILATIA.WPF.Common.MVVM;
using TM.NutShell.Common.Abstracts;
using TM.Protect.DataShield;

namespace Next.Shell.ViewModel
{
    public class SplashWindowDataContext : ViewModelBase
    {
        public SplashWindowDataContext()
        {
            var splashImageFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigBase.ClientSplashScreen);
            SplashScreenImage = DataShield.Instance.ImageToByteArray(splashImageFilePath);
        }

        #region Properties

        public byte[] SplashScreenImage { get; }

        #endregion Properties
    }
}
