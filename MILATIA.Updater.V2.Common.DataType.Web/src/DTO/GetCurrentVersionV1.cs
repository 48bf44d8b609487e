/*
 * Defines a serializable request and response pair: the request extends RequestData with an
 * application identifier, and the response returns a current version.
 */
using System;
using System.Xml.Serialization;

using WebServiceCommon.Exceptions;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    [Serializable]
	public class GetCurrentVersionV1In : WebServiceCommon.Classes.Request.RequestData
    {
        #region Properties

        public string ApplicationID { get; set; }

        #endregion
    }

    [Serializable]
    public class GetCurrentVersionV1Out
    {
        #region Properties

        /// <summary>
        /// Held as plain text; nothing here parses or checks its format.
        /// </summary>
        public string CurrentVersion { get; set; }

        #endregion
    }
}
