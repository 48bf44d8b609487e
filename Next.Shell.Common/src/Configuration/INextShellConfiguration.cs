/*
 * A read-only view of the shell configuration: client flags and identifiers, plus name-to-value
 * maps for system URLs and DMS entries.
 */
using System.Collections.Generic;

namespace Next.Shell.Common.Configuration
{
	public interface INextShellConfiguration
	{
		bool HasCustomerNumber { get; }
		bool HasTraderId { get; }
		bool IsRedesign { get; }
		string ApplicationId { get; }
		string CatalogId { get; }
		string UpdaterId { get; }
		string AuthId { get; }
		IDictionary<string, string> Urls { get; }
		IDictionary<string, string> DmsSystems { get; }
	}
}
