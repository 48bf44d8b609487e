/*
 * Adds a string Id to the MultiSelectItemBase item it extends.
 */
using TM.NutShell.Common.Core.Models.MultiSelectDropdown;

namespace Next.Shell.Common.Models
{
	public class CatalogMultiSelectModel : MultiSelectItemBase
	{
		public string Id { get; set; }
	}
}
