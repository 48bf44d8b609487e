namespace TM.NutShell.Common.Configuration
{
    /// <summary>
    /// Catalogue ids of the shells whose settings differ from the default.
    /// </summary>
    public enum EShellType
    {
        Vw = 1,
        Lorlevex = 8
    }
}
