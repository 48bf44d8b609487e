/*
 * Serializable response holding a single updater URL as a plain, unvalidated string.
 */
using System;
using System.Xml.Serialization;

using WebServiceCommon.Exceptions;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    [Serializable]
    public class GetUpdaterURLV1Out
    {
        #region Properties

        public string UpdaterURL { get; set; }

        #endregion
    }
}
