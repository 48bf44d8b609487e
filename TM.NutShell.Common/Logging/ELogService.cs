namespace TM.NutShell.Common.Logging
{
    /// <summary>
    /// The log targets a program registers with <see cref="LogServiceProvider"/>.
    /// </summary>
    public enum ELogService
    {
        DefaultLog,
        Serilog,
        ElasticSearch,
        Kibana,
        Debug,
        Trace,
        Log4Net,
        NLogFile,
        NextLoginLog
    }
}
