/*
 * Reads the current WinINet proxy configuration in two calls: the first asks for the buffer size,
 * the second fills an unmanaged buffer that is then marshalled into InternetProxyInfo.
 */
using Next.Shell.Common.Settings.Data;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.InteropServices;

namespace Next.Shell.Common.Proxy {
    public class ProxyConfig {
        private const uint InternetOptionProxy = 38;

        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool InternetQueryOption(IntPtr hInternet, uint dwOption, IntPtr lpBuffer, ref int lpdwBufferLength);

        public static InternetProxyInfo GetProxyInformation() {
            int bufferLength = 0;
            // The return value of this sizing call is ignored. Only bufferLength, which is set to
            // the required size, is used.
            InternetQueryOption(IntPtr.Zero, InternetOptionProxy, IntPtr.Zero, ref bufferLength);

            IntPtr buffer = IntPtr.Zero;
            try {
                buffer = Marshal.AllocHGlobal(bufferLength);
                if (InternetQueryOption(IntPtr.Zero, InternetOptionProxy, buffer, ref bufferLength)) {
                    return (InternetProxyInfo)Marshal.PtrToStructure(buffer, typeof(InternetProxyInfo));
                }

                // The parameterless Win32Exception picks up the last Win32 error, which
                // SetLastError = true keeps from the second call.
                throw new Win32Exception();
            }
            finally {
                if (buffer != IntPtr.Zero) {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }
    }
}
