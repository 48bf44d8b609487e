/*
 * Mirrors the WinINet proxy info structure for interop. It uses sequential layout with Unicode
 * strings, and its access types take the native open-type values.
 */
using System.Runtime.InteropServices;

namespace Next.Shell.Common.Proxy
{
    public enum EInternetOpenType
    {
        PreConfig = 0,

        Direct = 1,

        Proxy = 3,

        PreConfigWithNoAutoProxy = 4
    }


    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct InternetProxyInfo
    {
        public EInternetOpenType AccessType;
        public string ProxyAddress;
        public string ProxyBypass;
    }
}
