// Stand-in for the TM.Protect protection library's HardwareIdentifier: a vector derived from this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace TM.Protect.ProtectAPI
{
    public sealed class HardwareIdentifier
    {
        private HardwareIdentifier()
        {
            var machine = string.Join("|", Environment.MachineName, Environment.ProcessorCount, Environment.OSVersion.Platform, Environment.Is64BitOperatingSystem);
            using (var sha = SHA256.Create())
            {
                HardwareVector = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(machine))).Replace("-", string.Empty);
            }
        }

        public static HardwareIdentifier Instance { get; } = new HardwareIdentifier();

        /// <summary>
        /// The SHA-256 of this machine's name, processor count and platform, in hex.
        /// </summary>
        public string HardwareVector { get; }
    }
}
