using System;
using System.Net;
using System.Net.Sockets;

namespace MILATIA.Net
{
    /// <summary>
    /// IP Address Converter
    /// </summary>
    public static class IPAddressConverter
    {
        #region Public Static Methods

        /// <summary>
        /// Returns an IP Address object of the provided numerical value.
        /// </summary>
        /// <param name="numericIPAddress">Numeric representation of the IP Address.</param>
        /// <returns>System.Net.IPAddress object of the specified numeric representation.</returns>
        public static IPAddress ConvertToIPAddress(uint numericIPAddress)
        {
            // The first byte is the most significant. Example: 3232235777 gives 192.168.1.1.
            return new IPAddress(new byte[] {
                (byte)(numericIPAddress / (256*256*256) % 256),
                (byte)(numericIPAddress / (256*256) % 256),
                (byte)(numericIPAddress / 256 % 256),
                (byte)(numericIPAddress % 256) }
            );
        }

        /// <summary>
        /// Returns the numeric value of the provided IP Address.  If the IP Address cannot be converted, 0 is returned.
        /// </summary>
        /// <param name="ipAddress">IP Address string to convert.</param>
        /// <returns>Numeric representation of the IP Address.</returns>
        public static uint ConvertToNumeric(string ipAddress)
        {
            uint returnAddress = 0;

            // Parse failures are caught here and leave the result at 0.
            try
            {
                if (!String.IsNullOrWhiteSpace(ipAddress))
                {
                    IPAddress tempIP;
                    // Only the exact text "::1" is mapped to IPv4 loopback.
                    if (ipAddress == "::1")
                    {
                        tempIP = IPAddress.Parse("127.0.0.1");
                    }
                    else
                    {
                        tempIP = IPAddress.Parse(ipAddress);
                    }
                    // IPv6 addresses are left as 0.
                    if (tempIP.AddressFamily == AddressFamily.InterNetwork)
                    {
                        byte[] addy = tempIP.GetAddressBytes();
                        returnAddress = ((uint)addy[0] * 256 * 256 * 256) + ((uint)addy[1] * 256 * 256) + ((uint)addy[2] * 256) + ((uint)addy[3]);
                    }
                }
            }
            catch
            {
            }

            return returnAddress;
        }
        #endregion
    }
}
