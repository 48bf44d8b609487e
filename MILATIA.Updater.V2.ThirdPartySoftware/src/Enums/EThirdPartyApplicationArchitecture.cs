namespace MILATIA.Updater.V2.ThirdPartySoftware.Enums
{
    /// <summary>
    /// Both matches any operating system, while X86 and X64 must equal the running one.
    /// </summary>
    public enum EThirdPartyApplicationArchitecture
    {
        Both,
        X86,
        X64
    }
}
