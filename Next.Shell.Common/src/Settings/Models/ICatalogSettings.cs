/*
 * Per-catalog settings: saved logins, language, auto-login, the selected system URL, user
 * credentials, customer number, optional trader id, and the chosen DMS with its program path. It
 * is disposable through ISettings.
 */
using Next.Shell.Common.Settings.Data.Login;
using System;
using System.Collections.Generic;

namespace Next.Shell.Common.Settings.Models
{
	public interface ICatalogSettings : ISettings, IDisposable
	{
		List<LoginData> SavedLoginCredentials { get; set; }
		short LanguageId { get; set; }
		bool IsAutoLoginEnabled { get; set; }
		string SelectedSystemUrl { get; set; }
		string User { get; set; }
		string Password { get; set; }
		string CustomerNumber { get; set; }
		int? TraderId { get; set; }
		string SelectedDms { get; set; }
		string DmsProgramPath { get; set; }
	}
}
