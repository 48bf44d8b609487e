namespace Next.Shell.WebClient
{
    /// <summary>
    /// The request heads of the catalogue service's routes, by application. The route of the
    /// shell configuration (Basket, which ShellConfigController's client is set up with) is called
    /// before any login and carries no token: its head is null, so the client sends
    /// Accept-Language and no Authorization.
    /// </summary>
    internal static class WebApp
    {
        internal static class TMServe
        {
            internal static class User
            {
                internal static class Application
                {
                    internal static readonly object Basket = null;
                }
            }
        }
    }
}
