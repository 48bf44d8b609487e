/*
 * Declares a single settable string property, Item.
 */
using WebServiceCommon.Classes.Response;

namespace WebServiceCommon.Interfaces.GetBack
{
    public interface IGetBackSession
    {
        string Item { get; set; }
    }
}
