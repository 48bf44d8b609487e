/*
 * Reads, writes and locates the catalog's Control and Order registry values, and builds and runs
 * cmd update commands.
 */
namespace Next.Shell.Common.Registry
{
	public interface IRegistryController
	{
		void CreateEntry(string key, string value);
		string GetEntry(string key);
		string GetUsedPath();
		string GetCommand(string controlValue, string orderValue);
		void Update(string command);
	}
}
