/*
 * Reads the process arguments through the base parser and sets a flag for each of four known
 * switches. Matching ignores case and surrounding spaces, and unknown arguments are skipped. Parse
 * packs the flags into NextShellArguments, and GetShellCommandLine joins the switches Parse turned
 * on.
 */
using System.Collections.Generic;
using System.Linq;
using TM.NutShell.Common.CommandLine;

namespace Next.Shell.Common.CommandLine
{
    public sealed class NextShellCommandLineParser : CommandLineParser<NextShellArguments>, ICommandLineParser<NextShellArguments>
    {
        public NextShellCommandLineParser(string[] args) : base(args)
        {
            // Keys are lower case because Parse lowercases each argument before the lookup.
            options["/sys"] = false;
            options["/ts"] = false;
            options["/ts2"] = false;
            options["/noupdate"] = false;
        }

        private IDictionary<string, bool> options = new Dictionary<string, bool>();
        private bool? containsRemoteDebugArgs = null;

        public bool ContainsRemoteDebugArgs
        {
            get
            {
                if (!containsRemoteDebugArgs.HasValue)
                {
                    // Checked once and then cached. This is a case-insensitive substring search
                    // over all arguments after the first, joined by spaces.
                    containsRemoteDebugArgs = GetCommandLine().ToLower().Contains("remote-debugging-port");
                }

                return containsRemoteDebugArgs.Value;
            }
        }

        public override NextShellArguments Parse()
        {
            // the first argument should be the application executable full name and for the moment we don't use it
            foreach (var arg in GetCommandLineArgs().Skip(1))
            {
                var key = arg.ToLower().Trim();
                // A flag is only ever set, never cleared, so calling Parse again keeps switches
                // found earlier. For example, " /TS " matches "/ts".
                if (options.TryGetValue(key, out _))
                {
                    options[key] = true;
                }
            }
            return new NextShellArguments(
                GetCommandLineArgs().Take(1).First(),
                options["/sys"],
                options["/ts"],
                options["/ts2"],
                options["/noupdate"]);
        }

        public string GetShellCommandLine()
        {
            // Before Parse runs, every flag is false, so this returns an empty string.
            return string.Join(" ", options.Keys.Where(k => options[k]));
        }

        public string GetCommandLine()
        {
            string commandLine = string.Join(" ", GetCommandLineArgs().Skip(1));
            return commandLine;
        }
    }
}
