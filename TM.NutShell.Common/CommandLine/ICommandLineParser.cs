namespace TM.NutShell.Common.CommandLine
{
    /// <summary>
    /// Parses a program's command line into T.
    /// </summary>
    public interface ICommandLineParser<out T>
    {
        T Parse();
    }
}
