/*
 * Constant group key that can be passed as a DisposeManager id.
 */
namespace MILATIA.WPF.Common.Disposable
{
	public class DisposableIDs
	{
		public const string LogOffId = "C86A0107A44F4661974CC3131A0F0253";
	}
}
