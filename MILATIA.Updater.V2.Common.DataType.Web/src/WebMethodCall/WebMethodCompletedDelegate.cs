/*
 * Callback signature that receives an AsyncWebMethodResult holding the method name and its data.
 */
namespace MILATIA.Updater.V2.Common.DataType.Web.WebMethodCall
{
    public delegate void WebMethodCompletedDelegate(AsyncWebMethodResult result);
}
