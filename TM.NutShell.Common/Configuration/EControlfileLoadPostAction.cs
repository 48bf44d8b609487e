namespace TM.NutShell.Common.Configuration
{
    /// <summary>
    /// What happens to a control file after it was loaded.
    /// </summary>
    public enum EControlfileLoadPostAction
    {
        MoveToZvp01OrBackup,
        MoveToCustomerFolderOrBackup
    }
}
