/*
 * Application-wide settings: language, several feature switches and proxy settings. It is
 * disposable through ISettings.
 */
using Next.Shell.Common.Settings.Data;
using System;

namespace Next.Shell.Common.Settings.Models
{
	public interface IGeneralSettings : ISettings, IDisposable
	{
		short LanguageId { get; set; }
		bool IsControlFileLoadEnabled { get; set; }
		bool IsClearCacheEnabled { get; set; }
		bool IsKdNameSwitched { get; set; }
		bool IsDeleteNameCommaEnabled { get; set; }
		ProxySettings Proxy { get; set; }
	}
}
