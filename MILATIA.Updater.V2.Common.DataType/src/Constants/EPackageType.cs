namespace MILATIA.Updater.V2.Common.DataType.Constants
{
    /// <summary>
    /// How a version is installed; held as a number in <see cref="ApplicationVersionConfig.PackageType"/>.
    /// </summary>
    public enum EPackageType
    {
        /// <summary>
        /// Files copied into the install folder.
        /// </summary>
        Files = 0,
        /// <summary>
        /// Files copied into the install folder of a Windows service, which is stopped meanwhile.
        /// </summary>
        Package = 1,
        /// <summary>
        /// A setup run by the matching third-party installer.
        /// </summary>
        ExeFile = 2
    }
}
