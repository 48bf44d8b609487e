using System;
using System.Collections.Generic;
using System.Linq;

namespace TM.NutShell.Common.Configuration
{
    /// <summary>
    /// A configuration of named sections of key/value entries. Format names the sections that are
    /// kept and, for each, the keys that are kept; a section whose format is null keeps any key.
    /// </summary>
    public class ShellConfiguration
    {
        private readonly Dictionary<string, IDictionary<string, string>> sections =
            new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        protected ShellConfiguration()
        {
            Format = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
            {
                ["Client"] = new List<string>()
            };
        }

        /// <summary>
        /// The id of the catalogue this configuration belongs to.
        /// </summary>
        public string Id { get; set; }

        protected Dictionary<string, List<string>> Format { get; }

        /// <summary>
        /// Adds the entries of a section that the format knows; other sections and keys are left out.
        /// </summary>
        protected void AddSection(string name, IDictionary<string, string> entries)
        {
            if (!Format.TryGetValue(name, out var keys))
            {
                return;
            }

            var section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in entries)
            {
                if (keys == null || keys.Contains(entry.Key, StringComparer.OrdinalIgnoreCase))
                {
                    section[entry.Key] = entry.Value;
                }
            }

            sections[name] = section;
        }

        /// <summary>
        /// The section's entries; InvalidOperationException when the configuration has no such section.
        /// </summary>
        protected IDictionary<string, string> GetSection(string name)
        {
            if (!sections.TryGetValue(name, out var section))
            {
                throw new InvalidOperationException($"Section [{name}] not found");
            }

            return section;
        }

        /// <summary>
        /// The value of the key in the section, or null when the key is missing.
        /// </summary>
        protected string GetEntityValue(string sectionName, string key)
        {
            return GetSection(sectionName).TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// A copy of the section's entries, in the order of the file.
        /// </summary>
        protected static IDictionary<string, string> ToDictionary(IDictionary<string, string> section)
        {
            return section.ToDictionary(entry => entry.Key, entry => entry.Value);
        }
    }
}
