namespace TM.NutShell.Common.Interfaces
{
    /// <summary>
    /// A tab that another plug-in adds to the shell.
    /// </summary>
    public interface IShellPlugin
    {
        string Id { get; }

        int TabIndex { get; }

        void ChangeLanguage(string languageIsoCode);

        void Navigate(string address);
    }
}
