/*
 * Bundles what SettingsController needs: the settings file path, the older proxy file path, the
 * catalogue configurations and the disk logger. Blank paths and a null logger are rejected at
 * construction.
 */
using System;
using System.Collections.Generic;
using Next.Shell.Common.Configuration;
using TM.NutShell.Common.Logging;

namespace Next.Shell.Common.Settings
{
	public class SettingsControllerParameters
	{
		#region Constructors

		public SettingsControllerParameters(string path, string proxyPath, IEnumerable<INextShellConfiguration> configs, ITracer logger)
		{
			if (string.IsNullOrWhiteSpace(value: path))
			{
				throw new ArgumentNullException($"{nameof(SettingsControllerParameters)} - Argument: {nameof(path)}");
			}

			if (string.IsNullOrWhiteSpace(value: proxyPath))
			{
				throw new ArgumentNullException($"{nameof(SettingsControllerParameters)} - Argument: {nameof(proxyPath)}");
			}

			if (logger == null)
			{
				throw new ArgumentNullException($"{nameof(SettingsControllerParameters)} - Argument: {nameof(logger)}");
			}

			this.Path = path;
			this.ProxyPath = proxyPath;
			this.Configs = configs;
			this.DiskLogger = logger;
		}

		#endregion
		
		#region Properties

		public string Path { get; }
		public string ProxyPath { get; }

		/// <summary>
		/// May be null; SettingsController then adds no catalogue entries and keeps only the
		/// general one.
		/// </summary>
		public IEnumerable<INextShellConfiguration> Configs { get; }

		/// <summary>
		/// Receives errors from failed saves.
		/// </summary>
		public ITracer DiskLogger { get; }

		#endregion
	}
}
