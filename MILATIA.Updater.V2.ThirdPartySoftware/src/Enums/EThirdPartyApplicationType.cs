namespace MILATIA.Updater.V2.ThirdPartySoftware.Enums
{
    /// <summary>
    /// Describes the third party application type
    /// </summary>
    public enum EThirdPartyApplicationType
    {
        /// <summary>
        /// <see cref="IThirdPartyApplication"/> is of type command line
        /// </summary>
        CommandLine = 1,

        /// <summary>
        /// <see cref="IThirdPartyApplication"/> is of type package
        /// </summary>
        Package = 2
    }
}
