using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TM.NutShell.Common.ControlFile
{
    /// <summary>
    /// A control file that a dealer management system writes for the shell. A line that holds only
    /// a bracketed key, such as "[PKW]", starts a command; a line "[KEY]value" is an attribute of
    /// the command above it. Other lines are skipped. Keys keep their brackets.
    /// </summary>
    public class ControlFile
    {
        private const string CustomerNameKey = "[KDName]";
        private readonly List<ControlFileCommand> commands = new List<ControlFileCommand>();

        /// <summary>
        /// Reads the file (ANSI code page 1252). isKdNameSwitched: the customer name is written
        /// "last first" and is turned to "first last"; isDeleteNameCommaEnabled: commas are removed
        /// from the customer name.
        /// </summary>
        public ControlFile(string path, bool isKdNameSwitched = false, bool isDeleteNameCommaEnabled = false)
        {
            FilePath = path;
            ControlFileCommand command = null;
            foreach (var rawLine in File.ReadAllLines(path, Encoding.GetEncoding(1252)))
            {
                var line = rawLine.Trim();
                var end = line.IndexOf(']');
                if (!line.StartsWith("[") || end < 1)
                {
                    continue;
                }

                var key = line.Substring(0, end + 1);
                var value = line.Substring(end + 1).Trim();
                if (value.Length == 0)
                {
                    commands.Add(command = new ControlFileCommand(key));
                }
                else if (command != null)
                {
                    if (key == CustomerNameKey)
                    {
                        value = FormatCustomerName(value, isKdNameSwitched, isDeleteNameCommaEnabled);
                    }

                    command.Attributes.Add(new ControlFileAttribute(key, value));
                }
            }
        }

        public string FilePath { get; }

        /// <summary>
        /// The commands in the order of the file.
        /// </summary>
        public IEnumerable<ControlFileCommand> GetControlFileCommands() => commands;

        private static string FormatCustomerName(string name, bool isSwitched, bool isDeleteComma)
        {
            if (isDeleteComma)
            {
                name = string.Join(" ", name.Replace(",", " ").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
            }

            if (isSwitched)
            {
                var parts = name.Split(new[] { ' ' }, 2);
                name = parts.Length == 2 ? parts[1] + " " + parts[0] : name;
            }

            return name;
        }
    }

    /// <summary>
    /// A command of a control file with its attributes.
    /// </summary>
    public class ControlFileCommand
    {
        public ControlFileCommand(string key)
        {
            Key = key;
        }

        public string Key { get; }

        public List<ControlFileAttribute> Attributes { get; } = new List<ControlFileAttribute>();
    }

    /// <summary>
    /// A key and its value.
    /// </summary>
    public class ControlFileAttribute
    {
        public ControlFileAttribute(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; }
    }
}
