namespace TM.NutShell.Common.Logging
{
    /// <summary>
    /// The log targets a program registers with <see cref="LogServiceProvider"/>.
    /// </summary>
    public enum ELogService
    {
        DefaultLog,
        Kibana,
        Debug,
        NLogFile,
        NextLoginLog
    }
}
