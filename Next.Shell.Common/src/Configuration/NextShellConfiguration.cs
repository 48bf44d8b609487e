/*
 * Loads a sectioned configuration file and exposes its values through INextShellConfiguration. The
 * protected constructor registers seven Client entry names and three extra sections in the base
 * Format map. The public constructor then checks the path, reads the file into sections and passes
 * each one to AddSection. Each property reads its value from the base class on first successful
 * access and caches it in a backing field, so later changes to the file are not seen. The
 * properties are explicit interface members, so callers must use an INextShellConfiguration
 * reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.Extensions;

namespace Next.Shell.Common.Configuration
{
	public class NextShellConfiguration : ShellConfiguration, INextShellConfiguration
	{
		private const string HasCustomerNumberName = "hasCustomerNumber";
		private bool? hasCustomerNumber;

		private const string HasTraderIdName = "hasTraderId";
		private bool? hasTraderId;

		private const string IsRedesignName = "isRedesign";
		private bool? isRedesign;

		private const string ApplicationIdName = "applicationId";
		private string applicationId;

		private const string CatalogIdName = "catalogId";
		private string catalogId;

		private const string UpdaterIdName = "updaterId";
		private string updaterId;

		private const string AuthIdName = "authId";
		private string authId;

		private const string LiveSystemsSection = "LiveSystems";
		private IDictionary<string, string> urls;

		private const string DevSystemsSection = "DevSystems";

		private const string DmsSection = "Dms";
		private IDictionary<string, string> dmsSystems;

		/// <summary>
		/// Format must be filled before any section is added, which is why the public constructor
		/// chains to this one through this().
		/// </summary>
		protected NextShellConfiguration()
		{
			Format["Client"].Add(ApplicationIdName);
			Format["Client"].Add(CatalogIdName);
			Format["Client"].Add(UpdaterIdName);
			Format["Client"].Add(AuthIdName);
			Format["Client"].Add(HasCustomerNumberName);
			Format["Client"].Add(HasTraderIdName);
			Format["Client"].Add(IsRedesignName);

			Format[LiveSystemsSection] = null;

			Format[DevSystemsSection] = null;

			Format[DmsSection] = null;
		}

		/// <summary> Creates a configuration object and loads its content from a file. </summary>
		/// <exception cref="ArgumentNullException"> Is thrown when the argument configFile is null. </exception>
		/// <exception cref="FileNotFoundException"> Is thrown when the file is not found </exception>
		/// <param name="configFile"> The path to the file. </param>
		public NextShellConfiguration(string configFile) : this()
		{
			// Empty and whitespace-only paths are rejected too, and they raise
			// ArgumentNullException just as null does.
			if (string.IsNullOrWhiteSpace(configFile))
			{
				throw new ArgumentNullException($"{nameof(NextShellConfiguration)} Argument: {nameof(configFile)} is null");
			}

			if (!File.Exists(configFile))
			{
				throw new FileNotFoundException($"{nameof(NextShellConfiguration)} File: {configFile} not found");
			}

			StringExtensions.ReadConfiguration(configFile, true);

			// Each key is a section name and its value holds that section's entries, which
			// AddSection stores for later lookup by GetEntityValue and GetSection.
			var sectionsWithEntries = StringExtensions.ReadConfiguration(configFile, true);

			foreach (var sectionWithEntries in sectionsWithEntries)
			{
				AddSection(sectionWithEntries.Key, sectionWithEntries.Value);
			}
		}

		bool INextShellConfiguration.IsRedesign
		{
			get
			{
				// bool.Parse accepts only "true" or "false", case-insensitive, and throws
				// FormatException for any other text. After a failed parse the field stays null,
				// so the next read tries again.
				if (!isRedesign.HasValue)
				{
					isRedesign = bool.Parse(GetEntityValue("Client", IsRedesignName));
				}

				return isRedesign.Value;
			}
		}

		bool INextShellConfiguration.HasCustomerNumber
		{
			get
			{
				if (!hasCustomerNumber.HasValue)
				{
					hasCustomerNumber = bool.Parse(GetEntityValue("Client", HasCustomerNumberName));
				}

				return hasCustomerNumber.Value;
			}
		}

		bool INextShellConfiguration.HasTraderId
		{
			get
			{
				if (!hasTraderId.HasValue)
				{
					hasTraderId = bool.Parse(GetEntityValue("Client", HasTraderIdName));
				}

				return hasTraderId.Value;
			}
		}

		string INextShellConfiguration.ApplicationId
		{
			get
			{
				// An empty value is never cached, so it is read again from the base class on every
				// access.
				if (string.IsNullOrEmpty(applicationId))
				{
					applicationId = GetEntityValue("Client", ApplicationIdName);
				}

				return applicationId;
			}
		}

		string INextShellConfiguration.CatalogId
		{
			get
			{
				if (string.IsNullOrEmpty(catalogId))
				{
					catalogId = GetEntityValue("Client", CatalogIdName);
				}

				return catalogId;
			}
		}

		string INextShellConfiguration.UpdaterId
		{
			get
			{
				if (string.IsNullOrEmpty(updaterId))
				{
					updaterId = GetEntityValue("Client", UpdaterIdName);
				}

				return updaterId;
			}
		}

		string INextShellConfiguration.AuthId
		{
			get
			{
				if (string.IsNullOrEmpty(authId))
				{
					authId = GetEntityValue("Client", AuthIdName);
				}

				return authId;
			}
		}

		IDictionary<string, string> INextShellConfiguration.Urls
		{
			get
			{
				// The URLs come only from LiveSystems. DevSystems is registered in the constructor
				// but is not read by this property.
				if (urls == null)
				{
					// A missing section returns null without caching it, so each later read tries
					// the lookup again.
					try
					{
						urls = ToDictionary(GetSection(LiveSystemsSection));
					}
					catch (InvalidOperationException)
					{
						// No LiveSystems section found in config
						return null;
					}
				}

				return urls;
			}
		}

		IDictionary<string, string> INextShellConfiguration.DmsSystems
		{
			get
			{
				// This follows the same pattern as Urls: the map is cached on success, and null is
				// returned uncached when the Dms section is absent.
				if (dmsSystems == null)
				{
					try
					{
						dmsSystems = ToDictionary(GetSection(DmsSection));
					}
					catch (InvalidOperationException)
					{
						// No DMS section found in config
						return null;
					}
				}

				return dmsSystems;
			}
		}
	}
}
