/*
 * Base for asynchronous sort providers. The constructor picks OnSort when the view can sort and a
 * no-op otherwise, and Sort awaits a short cancellable delay before running the chosen delegate.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort
{
    public abstract class TmDataGridSortBaseAsync : ITmDataGridSortAsync
    {
        protected ICollectionView View { get; private set; }
        protected CancellationToken Cancel { get; private set; }

        private Func<string, ListSortDirection?, Task> sort;

        public TmDataGridSortBaseAsync(ICollectionView view, CancellationToken ct = default)
        {
            View = view;
            Cancel = ct;

            sort = OnSortDisabled;
            if (View?.CanSort ?? false)
                sort = OnSort;
        }

        public abstract ITmDataGridSortAsync CreateNew(ICollectionView view, ListSortDirection? defaultSortDirection);

        public async Task Sort(string sortMember, ListSortDirection? current, bool confiureAwait = false)
        {
            // If Cancel is cancelled before or during this delay, the await throws and the sort
            // never runs.
            await Task.Delay(TimeSpan.FromMilliseconds(1), Cancel).ConfigureAwait(confiureAwait);
            await sort.Invoke(sortMember, current);
        }

        protected abstract Task OnSort(string sortMember, ListSortDirection? current);

        /// <summary>
        /// Returns an already completed task, so callers can await Sort the same way when sorting
        /// is off.
        /// </summary>
        public virtual Task OnSortDisabled(string sortMember, ListSortDirection? current) => Task.FromResult(0);
    }
}
