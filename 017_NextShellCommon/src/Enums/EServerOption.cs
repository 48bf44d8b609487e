namespace Next.Shell.Common.Enums
{
    /// <summary>
    /// Whether proxy settings come from the system configuration or are entered by hand.
    /// </summary>
    public enum EServerOption
    {
        InternetExplorer,
        Custom
    }
}
