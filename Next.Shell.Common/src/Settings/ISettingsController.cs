/*
 * A contract for loading, saving, resetting and comparing user settings. It offers Save overloads
 * that take custom types and a completion callback, proxy updates, an event for failed loads, and
 * a query for changed DMS catalog settings.
 */
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Settings.Models;
using System;
using System.Collections.Generic;

namespace Next.Shell.Common.Settings
{
	public interface ISettingsController
	{
		event EventHandler LoadSettingsFailed;

		UserSettings Settings { get; }

		void Load();

		void Save();

		void Save(Type[] custom);

		void Save(Action onCompletedCallback);

		void Save(Type[] custom, Action onCompletedCallback);

		void UpdateProxy(ProxySettings proxySettings);

		void Reset();

		IEnumerable<SettingsBase> GetSettings();

		bool HasChanged();

		bool HasMandatoryChanges();

		IEnumerable<CatalogSettings> GetChangedDmsCatalogSettings();
	}
}
