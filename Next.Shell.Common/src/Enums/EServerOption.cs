namespace Next.Shell.Common.Enums
{
    /// <summary>
    /// Whether proxy settings come from the system configuration or are entered by hand.
    /// </summary>
    public enum EServerOption
    {
        InternetExplorer,
        Custom,

        // The names the proxy dialog uses for the same two choices.
        Auto = InternetExplorer,
        Manual = Custom
    }
}
