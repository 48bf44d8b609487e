/*
 * Copies the contents of a SecureString into an ordinary managed string.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Next.Shell.Common.Extensions {
    public static class SecureStringExtension {
        public static string ToPlainString(this SecureString value) {
            IntPtr unmanagedString = IntPtr.Zero;
            try {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally {
                // The unmanaged Unicode copy is zeroed and freed even if the conversion throws.
                // The returned string stays in managed memory.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
        }
}
