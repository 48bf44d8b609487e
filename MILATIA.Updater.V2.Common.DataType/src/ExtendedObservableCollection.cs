using System.Collections.ObjectModel;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// Observable collection of the update run's details. The run adds to it on its worker thread;
    /// each add and its notification hold SyncLock, so a view on another thread reads it under the
    /// same lock.
    /// </summary>
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        public object SyncLock { get; } = new object();

        protected override void InsertItem(int index, T item)
        {
            lock (SyncLock)
            {
                base.InsertItem(index, item);
            }
        }
    }
}
