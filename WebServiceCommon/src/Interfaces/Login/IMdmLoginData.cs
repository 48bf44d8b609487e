namespace WebServiceCommon.Interfaces.Login
{
    /// <summary>
    ///     MDM Login Attribute
    /// </summary>
    public interface IMdmLoginData
    {
        #region Variables

        /// <summary>
        ///      External system id
        /// </summary>
        int? ExternalSystemID { get; set; }

        /// <summary>
        ///     Url of Store or MDM
        /// </summary>
        string WebServiceUrl { get; set; }

        /// <summary>
        ///     Language Id requested by calling side
        /// </summary>
        string LanguageId { get; set; }

        #endregion
    }
}
