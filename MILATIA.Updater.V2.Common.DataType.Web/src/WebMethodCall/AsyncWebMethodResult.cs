/*
 * Pairs a web method name with its untyped returned data.
 */
namespace MILATIA.Updater.V2.Common.DataType.Web.WebMethodCall
{
    public class AsyncWebMethodResult
    {
        public object Data { get; set; }
        public string WebMethod { get; set; }

        /// <summary>
        /// This is a direct cast, so a TOutput that does not match Data throws
        /// InvalidCastException.
        /// </summary>
        public TOutput GetData<TOutput>()
        {
            return (TOutput)Data;
        }
    }
}
