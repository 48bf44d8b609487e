using System;
using Microsoft.Win32;
using TM.NutShell.Common.Extensions;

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
            return root.Read<string>(path, name) ?? throw new NullReferenceException($@"Registry entry missing: {path}\{name}");
        }

        /// <summary>
        /// Writes the entry as text, creating the key when it is missing.
        /// </summary>
        protected void Create(RegistryKey root, string path, string name, string value)
        {
            root.Create(path, name, value);
        }
    }
}
