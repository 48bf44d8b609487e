/*
 * Passes catalog settings straight to CatalogSettingsDataContextBase and adds no members of its
 * own.
 */
namespace Next.Shell.Common.Settings.Models
{
	public class RedesignSettingsDataContextBase : CatalogSettingsDataContextBase
	{
		public RedesignSettingsDataContextBase(CatalogSettings catalogSettings) : base(catalogSettings)
		{
		}
	}
}
