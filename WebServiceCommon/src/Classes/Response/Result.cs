/*
 * Generic call result that implements IResult and adds a typed Value and a list of auxiliary
 * key/value pairs.
 */
using WebServiceCommon.Interfaces.Response;
using System.Collections.Generic;

namespace WebServiceCommon.Classes.Response
{
    public class Result<TOutType> : IResult
    {
        #region IResult Member

        public TOutType Value { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null until assigned, and the Get and Add extensions
        /// then throw ArgumentNullException.
        /// </summary>
        public List<AuxiliaryDataPair> AuxiliaryData { get; set; }
        public int Code { get; set; }
        public int LogId { get; set; }
        public string TraceId { get; set; }
        public string Message { get; set; }

        #endregion
    }
}
