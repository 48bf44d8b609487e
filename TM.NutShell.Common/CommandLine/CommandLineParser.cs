namespace TM.NutShell.Common.CommandLine
{
    /// <summary>
    /// Base of the command line parsers: keeps the arguments, the program's own path first, as
    /// Environment.GetCommandLineArgs gives them.
    /// </summary>
    public abstract class CommandLineParser<T> : ICommandLineParser<T>
    {
        private readonly string[] args;

        protected CommandLineParser(string[] args)
        {
            this.args = args ?? new string[0];
        }

        public abstract T Parse();

        protected string[] GetCommandLineArgs() => args;
    }
}
