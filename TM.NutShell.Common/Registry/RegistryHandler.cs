using Microsoft.Win32;

namespace TM.NutShell.Common.Registry
{
    /// <summary>
    /// Base of the registry handlers of the shells.
    /// </summary>
    public abstract class RegistryHandler
    {
        /// <summary>
        /// The text of the entry; NullReferenceException when the key or the entry is missing.
        /// </summary>
        protected string Read(RegistryKey root, string path, string name)
        {
            using (var key = root.OpenSubKey(path))
            {
                return key.GetValue(name).ToString();
            }
        }

        /// <summary>
        /// Writes the entry as text, creating the key when it is missing.
        /// </summary>
        protected void Create(RegistryKey root, string path, string name, string value)
        {
            using (var key = root.CreateSubKey(path))
            {
                key.SetValue(name, value, RegistryValueKind.String);
            }
        }
    }
}
