/*
 * Selects the serialization mode; the members have implicit values 0, 1 and 2.
 */
namespace WebServiceCommon.Enums
{
    public enum ESerializeMode
    {
        Bin,
        Xml,
        JSON
    }
}
