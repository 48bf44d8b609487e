/*
 * Indexes two plugins; Next is zero, the other one.
 */
namespace Next.Shell.Common.Enums
{
    public enum EPluginIndex
    {
        Next,
        PartsLink24
    }
}
