using System;

namespace Next.Shell.Common.Extensions
{
	/// <summary>
	/// Version formatting helpers.
	/// </summary>
	public static class VersionExtensions
	{
		/// <summary>
		/// Provide a dotted version string with all four version parts.
		/// </summary>
		public static string ToDisplayVersion(this Version version)
		{
			return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
		}
	}
}
