using System.Collections.ObjectModel;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// Observable collection of the update run's details.
    /// </summary>
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
    }
}
