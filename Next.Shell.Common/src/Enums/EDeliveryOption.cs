/*
 * Two delivery choices; Collection is zero and Order is one.
 */
namespace Next.Shell.Common.Enums
{
    public enum EDeliveryOption
    {
        Collection,
        Order
    }
}
