namespace TM.NutShell.Common.Constants
{
    /// <summary>
    /// The window whose state changes, for a <see cref="Controls.TMWindow"/>.
    /// </summary>
    public enum EWindowStateChangeOrigin
    {
        MainWindow,
        CatalogSelection,
        EWindowStateChangeOrigin_FolderPickerWindow_Constructor,
        Settings,
        About,
        Splash,
        Message,
        ProxySettings,
        Login,
        News,
        HttpsAccess
    }
}
