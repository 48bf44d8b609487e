using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TM.Protect.DataShield;

namespace TM.NutShell.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads an INI file: "[Section]" lines open a section, "key=value" lines are its entries,
        /// blank lines and lines starting with ';' or '#' are skipped. A protected file is read through
        /// DataShield. Sections and keys compare without regard to case.
        /// </summary>
        public static IDictionary<string, IDictionary<string, string>> ReadConfiguration(string file, bool isProtected)
        {
            var text = isProtected ? DataShield.Instance.LoadFile(file) : File.ReadAllText(file);
            var sections = new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            IDictionary<string, string> section = null;

            foreach (var rawLine in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    if (!sections.TryGetValue(name, out section))
                    {
                        sections[name] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    }

                    continue;
                }

                var separator = line.IndexOf('=');
                if (section != null && separator > 0)
                {
                    section[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }

            return sections;
        }

        /// <summary>
        /// True when both files exist and hold the same bytes.
        /// </summary>
        public static bool AreFileContentsEqual(string firstFile, string secondFile)
        {
            return File.Exists(firstFile) && File.Exists(secondFile)
                && File.ReadAllBytes(firstFile).SequenceEqual(File.ReadAllBytes(secondFile));
        }
    }
}
