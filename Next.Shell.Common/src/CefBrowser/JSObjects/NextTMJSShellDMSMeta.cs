/*
 * Extends the shell metadata with a UsedDMS string. The constructor copies seven properties from
 * an existing metadata object, and the base constructor sets JSEventKey again, because it has no
 * setter and cannot be copied.
 */
namespace Next.Shell.Common.CefBrowser.JSObjects
{
    public class NextTMJSShellDMSMeta : NextTMJSShellMeta
    {
        public NextTMJSShellDMSMeta(NextTMJSShellMeta nextTMJSShellMeta)
        {
            NextShellVersion = nextTMJSShellMeta.NextShellVersion;
            Catalog = nextTMJSShellMeta.Catalog;
            OSVersion = nextTMJSShellMeta.OSVersion;
            SystemPlatform = nextTMJSShellMeta.SystemPlatform;
            MILATIAUpdaterV2ClientVersion = nextTMJSShellMeta.MILATIAUpdaterV2ClientVersion;
            MILATIAUpdaterV2ServiceVersion = nextTMJSShellMeta.MILATIAUpdaterV2ServiceVersion;
            Is64bitCpu = nextTMJSShellMeta.Is64bitCpu;
        }

        public string UsedDMS { get; set; }
    }
}
