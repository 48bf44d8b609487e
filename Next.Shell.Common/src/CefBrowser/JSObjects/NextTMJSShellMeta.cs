/*
 * Holds shell and system details for the browser page. Every instance gets the fixed event key
 * "tmJSShellMeta" in read-only JSEventKey. The other seven properties stay null or false until a
 * caller sets them.
 */
namespace Next.Shell.Common.CefBrowser.JSObjects
{
    public class NextTMJSShellMeta
    {
        /// <summary>
        /// Static and readonly, so all instances share the same key and nothing can change it after
        /// type initialisation.
        /// </summary>
        private static readonly string NextEventName = "tmJSShellMeta";

        public NextTMJSShellMeta()
        {
            JSEventKey = NextEventName;
        }

        public string Catalog { get; set; }
        public string JSEventKey { get; }
        public string NextShellVersion { get; set; }
        public string SystemPlatform { get; set; }
        public string OSVersion { get; set; }
        public bool Is64bitCpu { get; set; }
        public string MILATIAUpdaterV2ClientVersion { get; set; }
        public string MILATIAUpdaterV2ServiceVersion { get; set; }
    }
}
