/*
 * Event arguments holding a call ID, the web method name and untyped data.
 */
using System;

namespace MILATIA.Updater.V2.Common.DataType.Web.WebMethodCall
{
    public class WebMehtodCompletedEventArgs : EventArgs
    {
        public String CallID { get; set; }
        public object Data { get; set; }
        public String WebMethod { get; set; }
    }
}
