/*
 * Loads the splash screen image once, at construction, as bytes read by DataShield from a
 * configured file under the application's base directory.
 */
using MILATIA.WPF.Common.MVVM;
using System.IO;
using TM.NutShell.Common.Abstracts;
using TM.Protect.DataShield;

namespace Next.Shell.ViewModel
{
    public class SplashWindowViewModel : ViewModelBase
    {
        public SplashWindowViewModel()
        {
            // If the configured name is already an absolute path, Path.Combine returns that path
            // unchanged.
            string path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, ConfigBase.ClientSplashScreen);
            SplashScreenImage = DataShield.Instance.ImageToByteArray(path);
        }

        public byte[] SplashScreenImage { get; } 
    }
}
