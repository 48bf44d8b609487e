namespace TM.NutShell.Common.Abstracts
{
    /// <summary>
    /// Names of the files a shell takes from its program folder.
    /// </summary>
    public abstract class ConfigBase
    {
        public const string ClientSkin = "Client.skin";

        public const string ClientSplashScreen = "Client.splash";
    }
}
