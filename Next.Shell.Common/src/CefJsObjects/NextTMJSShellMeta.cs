/*
 * Holds shell and machine metadata as settable properties, plus a fixed JSEventKey of
 * "tmJSShellMeta" that only the constructor sets. Nothing here fills or checks the other values.
 */
namespace Next.Shell.Common.CefJsObjects
{
	public class NextTMJSShellMeta
	{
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
