/*
 * Adds a session id and an integer shopping cart mode.
 */
namespace Next.Shell.Common.Settings.Models
{
	public interface IRedesignCatalogSettings
	{
		string SessionId { get; set; }
		int ShoppingCartMode { get; set; }
	}
}
