/*
 * Names the authentication choices, from None through digest authentication.
 */
namespace Next.Shell.Common.Enums
{
    public enum EAuthenticationOption
    {
        None,
        Windows,
        Custom,
        BasicAuthentication,
        DigestAuthentication
    }
}
