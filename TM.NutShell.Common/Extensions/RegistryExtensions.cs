using System;
using Microsoft.Win32;

namespace TM.NutShell.Common.Extensions
{
    public static class RegistryExtensions
    {
        /// <summary>
        /// The value of the key's entry converted to T; default when the key or the entry is missing.
        /// </summary>
        public static T Read<T>(this RegistryKey root, string path, string name)
        {
            using (var key = root.OpenSubKey(path))
            {
                var value = key?.GetValue(name);
                return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
            }
        }

        /// <summary>
        /// Writes the entry, creating the key when it is missing.
        /// </summary>
        public static void Create<T>(this RegistryKey root, string path, string name, T value)
        {
            using (var key = root.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }
    }
}
