/*
 * Generic key and value pair with settable properties for both.
 */
namespace MILATIA.Updater.V2.Common.DataType.Web
{
    public class SimpleBinding<TKey, TValue>
    {
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
}
