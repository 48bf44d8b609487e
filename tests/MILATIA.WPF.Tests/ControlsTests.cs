/*
 * Tests the data-grid filter and sort helpers against a small ICollectionView stub instead of a
 * real WPF view. The stub stores Filter and SortDescriptions and reports one fixed flag for both
 * CanFilter and CanSort, so each helper can be run on an editable view and on a locked one. The
 * filter test gives CollectionViewFilter plain predicates and then calls the combined predicate it
 * installs on the view. The sort test subclasses TmDataGridSortBaseAsync to record which members
 * reach OnSort. The last test covers the sort-direction cycle and the SortDescription lookup
 * extensions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using MILATIA.WPF.Controls.Common.Extensions;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Filter;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort.Comparers;
using Xunit;

namespace MILATIA.WPF.Tests
{
    /// <summary>The few members of a collection view that the filter and sort bases read.</summary>
    internal sealed class View : ICollectionView
    {
        /// <summary>
        /// One flag sets both CanFilter and CanSort, so a stub is either open to both the filter
        /// and sort bases or closed to both.
        /// </summary>
        public View(bool able) { CanFilter = CanSort = able; }
        public bool CanFilter { get; }
        public bool CanSort { get; }
        public Predicate<object> Filter { get; set; }
        public bool CanGroup => false;
        public CultureInfo Culture { get; set; }
        /// <summary>
        /// The current-item members describe an empty view with no current position (-1, before the
        /// first item), which matches the empty SourceCollection.
        /// </summary>
        public object CurrentItem => null;
        public int CurrentPosition => -1;
        public ObservableCollection<GroupDescription> GroupDescriptions => null;
        public ReadOnlyObservableCollection<object> Groups => null;
        public bool IsCurrentAfterLast => false;
        public bool IsCurrentBeforeFirst => true;
        public bool IsEmpty => true;
        /// <summary>
        /// A real collection, so code that reads or searches sort descriptions gets an empty list
        /// rather than null; GroupDescriptions can stay null because CanGroup is false.
        /// </summary>
        public SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();
        public IEnumerable SourceCollection => new object[0];
        public event EventHandler CurrentChanged;
        public event CurrentChangingEventHandler CurrentChanging;
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public bool Contains(object item) => false;
        public IDisposable DeferRefresh() => null;
        public bool MoveCurrentTo(object item) => false;
        public bool MoveCurrentToFirst() => false;
        public bool MoveCurrentToLast() => false;
        public bool MoveCurrentToNext() => false;
        public bool MoveCurrentToPosition(int position) => false;
        public bool MoveCurrentToPrevious() => false;
        public void Refresh() { }
        /// <summary>
        /// Enumerates the empty SourceCollection, so the stub never yields any items.
        /// </summary>
        public IEnumerator GetEnumerator() => SourceCollection.GetEnumerator();
    }

    public class ControlsTests
    {
        /// <summary>
        /// Only Name is read; a Row without a Name exercises the null check in the first predicate.
        /// </summary>
        private class Row { public string Name { get; set; } }

        /// <summary>
        /// PredicateFactory can't run under Mono: its predicate reads TmDataGridFieldInfo, whose
        /// Column is a WPF DataGridTextColumn. The filter is fed plain predicates here.
        /// </summary>
        [Fact]
        public void CollectionViewFilterKeepsRowsMatchingEveryPredicate()
        {
            var view = new View(true);
            var filter = new CollectionViewFilter(view, null);
            // Order matters here: a nameless Row has to fail on named before startsWithA calls
            // StartsWith on its null Name.
            Predicate<object> named = o => ((Row)o).Name != null, startsWithA = o => ((Row)o).Name.StartsWith("A");
            filter.Filter(new List<Predicate<object>> { named, startsWithA });

            Assert.True(view.Filter(new Row { Name = "Ann" }));
            Assert.False(view.Filter(new Row { Name = "Bob" }));
            Assert.False(view.Filter(new Row()));
            // Reading Name from a null Row would throw, so the expected false means the combined
            // filter rejects a null item before named can fail.
            Assert.False(view.Filter(null));

            // Passing null clears the criteria, so a row that was rejected before now passes.
            filter.Filter(null);
            Assert.True(view.Filter(new Row { Name = "Bob" }));

            // With CanFilter false the filter leaves the view's Filter alone, so it stays null.
            var fixedView = new View(false);
            new CollectionViewFilter(fixedView, null).Filter(new List<Predicate<object>> { named });
            Assert.Null(fixedView.Filter);
        }

        /// <summary>
        /// Records each member that reaches OnSort instead of sorting, so a test can see whether
        /// the base class let the call through.
        /// </summary>
        private class Sorter : TmDataGridSortBaseAsync
        {
            public readonly List<string> Sorted = new List<string>();
            public Sorter(ICollectionView view, CancellationToken ct = default) : base(view, ct) { }
            /// <summary>
            /// Drops the direction and uses the default token; no test here calls it.
            /// </summary>
            public override ITmDataGridSortAsync CreateNew(ICollectionView view, ListSortDirection? direction) => new Sorter(view);
            protected override Task OnSort(string sortMember, ListSortDirection? current)
            {
                Sorted.Add(sortMember);
                // Returns an already completed task, so awaiting Sort finishes at once.
                return Task.FromResult(0);
            }
        }

        [Fact]
        public async Task SortBaseSortsOnlyViewsThatCanSort()
        {
            // A view that can sort passes the member through to OnSort exactly once.
            var sorter = new Sorter(new View(true));
            await sorter.Sort("Date", ListSortDirection.Ascending, false);
            Assert.Equal(new[] { "Date" }, sorter.Sorted);

            // A view that can't sort and a null view are both skipped quietly: Sort throws nothing
            // and records nothing.
            var disabled = new Sorter(new View(false));
            await disabled.Sort("Date", null, false);
            var nullView = new Sorter(null);
            await nullView.Sort("Date", null, false);
            Assert.Empty(disabled.Sorted);
            Assert.Empty(nullView.Sorted);

            // With a token that is already cancelled, Sort throws before OnSort runs; ThrowsAny
            // also accepts subclasses such as TaskCanceledException.
            var canceled = new Sorter(new View(true), new CancellationToken(true));
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => canceled.Sort("Date", null, false));
            Assert.Empty(canceled.Sorted);

            // TmCompare wraps a typed comparer: 2020 against 2021 gives a negative result, while a
            // string on one side, which isn't a DateTime, gives 0 instead of an exception.
            var compare = new TmCompare<DateTime>(new DateTimeCompare());
            Assert.True(compare.Compare(new DateTime(2020, 1, 1), new DateTime(2021, 1, 1)) < 0);
            Assert.Equal(0, compare.Compare(new DateTime(2020, 1, 1), "2021"));
        }

        [Fact]
        public void SortDirectionsCycleAndDescriptionsAreFoundByProperty()
        {
            // GetNext cycles null, Ascending, Descending, null, and GetPrevious walks the same
            // ring backwards: null, Descending, Ascending, null.
            ListSortDirection? direction = null;
            Assert.Equal(ListSortDirection.Ascending, direction = direction.GetNext());
            Assert.Equal(ListSortDirection.Descending, direction = direction.GetNext());
            Assert.Null(direction = direction.GetNext());
            Assert.Equal(ListSortDirection.Descending, direction = direction.GetPrevious());
            Assert.Equal(ListSortDirection.Ascending, direction = direction.GetPrevious());
            Assert.Null(direction.GetPrevious());

            var descriptions = new SortDescriptionCollection
            {
                new SortDescription("Name", ListSortDirection.Ascending),
                new SortDescription("Date", ListSortDirection.Descending),
            };
            // found starts as a sentinel so the test can see whether a lookup overwrote it.
            var found = new SortDescription("none", ListSortDirection.Ascending);
            Assert.True(descriptions.FindSortDescription("Date", ref found));
            Assert.Equal(ListSortDirection.Descending, found.Direction);
            // On a miss the method returns false and found still holds the Date description from
            // the hit before.
            Assert.False(descriptions.FindSortDescription("City", ref found));
            Assert.Equal("Date", found.PropertyName);
            // The extension is called on a null collection and returns false rather than throwing.
            Assert.False(((SortDescriptionCollection)null).FindSortDescription("Date", ref found));
        }
    }
}
