/*
 * Declares native Windows calls for logging a user on and closing handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace MILATIA.Net
    {
    /// <summary>
    /// NativeMethods Class
    /// Used for wrapping up unmanaged code
    /// </summary>
    internal static class NativeMethods
        {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// SetLastError lets callers read the failure code via Marshal.GetLastWin32Error; the token
        /// written to phToken is closed with CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);
        }
    }
