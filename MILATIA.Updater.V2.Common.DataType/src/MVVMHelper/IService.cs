namespace MILATIA.Updater.V2.Common.DataType.MVVMHelper
{
    /// <summary>
    /// A service that view models look up through <see cref="ServiceManager"/>.
    /// </summary>
    public interface IService
    {
    }
}
