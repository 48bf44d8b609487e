namespace TM.NutShell.Common.Logging
{
    public static class Log
    {
        /// <summary>
        /// The company folder under %APPDATA% that holds the logs and settings.
        /// </summary>
        public const string MILATIAGmbh = "MILATIA Gmbh";
    }
}
