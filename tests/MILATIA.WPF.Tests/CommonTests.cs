/*
 * Covers the WPF common helpers. It tests change notification in ViewModelBase, an observable
 * dictionary that forwards changes inside its values, and a dictionary that creates missing
 * entries on read. It also tests a key counter clamped at zero, tracking values against their
 * defaults, grouped disposal, and an async field that reports its task's outcome. Vm is a minimal
 * view model that exposes both setters of ViewModelBase and the expression-based raise.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using MILATIA.WPF.Common.Attribute;
using MILATIA.WPF.Common.Collections;
using MILATIA.WPF.Common.Disposable;
using MILATIA.WPF.Common.Helpers;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Common.MVVM.Async;
using Xunit;

namespace MILATIA.WPF.Tests
{
    public class Vm : ViewModelBase
    {
        private string name;
        /// <summary>
        /// SetPropertySafe raises only when the value really changes.
        /// </summary>
        public string Name { get => name; set => SetPropertySafe(ref name, value); }
        /// <summary>
        /// SetProperty raises and runs onChanged even when the value is unchanged, and still
        /// returns true.
        /// </summary>
        public bool SetAlways(string value, Action onChanged) => SetProperty(ref name, value, nameof(Name), onChanged);
        public void RaiseName() => RaisePropertyChanged(() => Name);
    }

    public class CommonTests
    {
        [Fact]
        public void ViewModelBaseRaisesOnlyRealChangesAndNothingWhileSuspended()
        {
            var vm = new Vm();
            var changed = new List<string>();
            var changing = 0;
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            vm.PropertyChanging += (s, e) => changing++;

            vm.Name = "a";
            vm.Name = "a";
            var ran = false;
            Assert.True(vm.SetAlways("a", () => ran = true));
            Assert.True(ran);
            vm.RaiseName();
            // The three events come from the first set, SetAlways and RaiseName; the repeated "a"
            // raised nothing.
            Assert.Equal(new[] { "Name", "Name", "Name" }, changed);

            vm.SuspendRaisePropertyChange();
            vm.Name = "b";
            Assert.Equal(3, changed.Count);
            // While suspended, setting "b" adds no PropertyChanged, and PropertyChanging also
            // stands at 3.
            Assert.Equal(3, changing);
            vm.RestoreRaisePropertyChange();
            vm.Name = "c";
            // Restoring raises nothing for the missed "b"; only the next set, "c", brings the
            // count to 4.
            Assert.Equal(4, changed.Count);
        }

        [Fact]
        public void ObservableDictionaryReportsItemChangesUnderTheirKey()
        {
            // The comparer makes keys case-insensitive, so "A" finds "a" and adding "A" clashes
            // with it.
            var dict = new ObservableDictionary<string, Vm>(StringComparer.OrdinalIgnoreCase);
            var events = new List<NotifyCollectionChangedEventArgs>();
            dict.CollectionChanged += (s, e) => events.Add(e);
            var added = new Vm();
            // Up to the item change below only one event is recorded, so events[1] is the first
            // change reported from inside a value.
            dict.AddRange(new Dictionary<string, Vm> { ["a"] = added });

            Assert.True(dict.ContainsKey("A"));
            Assert.Throws<ArgumentException>(() => dict.AddRange(new Dictionary<string, Vm> { ["A"] = new Vm() }));

            added.Name = "x";
            Assert.Equal(2, events.Count);
            // A property change inside a value is reported as Replace, with that entry's key/value
            // pair as the new item.
            Assert.Equal(NotifyCollectionChangedAction.Replace, events[1].Action);
            Assert.Equal("a", ((KeyValuePair<string, Vm>)events[1].NewItems[0]).Key);

            var replaced = new Vm();
            // Replacing the value raises an event and takes the handler off the old value, so the
            // later change to added is silent.
            dict["a"] = replaced;
            added.Name = "y";
            Assert.Equal(3, events.Count);

            // Clear takes its handlers off the values.
            dict.Clear();
            // Clear raised the fourth event, and the change to replaced afterwards raises none.
            replaced.Name = "z";
            Assert.Equal(4, events.Count);
        }

        [Fact]
        public void DefaultValueDictionaryCreatesMissingEntriesOnlyThroughItsIndexer()
        {
            var dict = new DefaultValueDictionary<string, List<int>>(() => new List<int>());
            // Reading a missing key through the indexer stores a new list from the factory, so
            // both Adds go to the same list.
            dict["a"].Add(1);
            dict["a"].Add(2);
            Assert.Equal(new[] { 1, 2 }, dict["a"]);
            // TryGetValue does not create entries.
            Assert.False(dict.TryGetValue("b", out _));
            // The cast reaches Dictionary's own indexer, which is not virtual and throws, so only
            // the derived indexer creates entries.
            Assert.Throws<KeyNotFoundException>(() => ((Dictionary<string, List<int>>)dict)["b"]);
        }

        [Fact]
        public void KeyCounterCountsAndClampsAtZero()
        {
            var counter = new KeyCounter<string>();
            counter.Increase("a", 3);
            counter.Increase("a");
            counter.Increase("a", -2);
            counter.Increase(null);
            // 3 plus 1 gives 4, because the negative amount and the null key are both ignored.
            Assert.Equal(4, counter.GetCount("a"));
            counter.Decrease("a", 10);
            // Decreasing 4 by 10 stops at 0 instead of going negative.
            Assert.Equal(0, counter.GetCount("a"));
            Assert.Equal(0, counter.GetCount(null));
        }

        /// <summary>
        /// Only A carries the attribute here, so only A is tracked.
        /// </summary>
        public class Tagged { [DataTypeValue] public int A { get; set; } public string B { get; set; } }
        /// <summary>
        /// The attribute on the class makes every property tracked.
        /// </summary>
        [DataTypeValue] public class AllTagged { public int A { get; set; } public string B { get; set; } }

        [Fact]
        public void DefaultValueDescriptorTracksTaggedPropertiesAgainstTheirDefaults()
        {
            var tagged = new DefaultValueDescriptor<Tagged>();
            tagged.SetDefaultValue("A", 1);
            tagged.ValueChanged("A", 2);
            // Reporting the same value twice leaves a single changed entry, so Count is 1.
            tagged.ValueChanged("A", 2);
            tagged.ValueChanged("B", "x");
            Assert.True(tagged.IsValueChanged("A"));
            // B has no attribute in Tagged, so its change is not recorded.
            Assert.False(tagged.IsValueChanged("B"));
            Assert.Equal(1, tagged.Count);
            tagged.ValueChanged("A", 1);
            // Going back to the default 1 removes A's change.
            Assert.False(tagged.HasChange);

            var all = new DefaultValueDescriptor<AllTagged>();
            // No default was set for B, yet "x" still counts as a change.
            all.ValueChanged("B", "x");
            Assert.True(all.IsValueChanged("B"));
            Assert.True(all.HasChange);
            // Clear drops the recorded changes.
            all.Clear();
            Assert.False(all.IsValueChanged("B"));
        }

        private class Disposable : IDisposable
        {
            public int Disposed;
            public void Dispose() => Disposed++;
        }

        [Fact]
        public void DisposeManagerDisposesOneGroupOrAll()
        {
            Disposable a1 = new Disposable(), a2 = new Disposable(), b = new Disposable();
            // DisposeManager is used through static methods, so registrations under a group name
            // stay until that group is disposed.
            DisposeManager.Register("test-a", a1);
            DisposeManager.Register("test-a", a2);
            DisposeManager.Register("test-b", b);

            DisposeManager.DisposeAll("test-a");
            // Once disposed, a group is emptied, so the second call disposes nothing again.
            DisposeManager.DisposeAll("test-a");
            Assert.Equal(new[] { 1, 1, 0 }, new[] { a1.Disposed, a2.Disposed, b.Disposed });

            // Called without a name, it disposes b, the registration still left.
            DisposeManager.DisposeAll();
            Assert.Equal(1, b.Disposed);
        }

        [Fact]
        public async Task FieldAsyncRaisesTheOutcomeOfItsTask()
        {
            var done = new TaskCompletionSource<int>();
            var field = new FieldAsync<int>(done.Task);
            var changed = new List<string>();
            field.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Before the task finishes, Result holds the default, 0.
            Assert.Equal(0, field.Result);
            done.SetResult(7);
            // Awaiting TaskCompletion waits until the field has taken the outcome, after which
            // Result and its notification are in place.
            await field.TaskCompletion;
            Assert.Equal(7, field.Result);
            Assert.Contains(nameof(field.Result), changed);

            var failed = new TaskCompletionSource<int>();
            field = new FieldAsync<int>(failed.Task);
            failed.SetException(new InvalidOperationException("boom"));
            // TaskCompletion completes without throwing even when the task faults. The fault shows
            // in IsFaulted and ErrorMessage, and Result stays 0.
            await field.TaskCompletion;
            Assert.True(field.IsFaulted);
            Assert.Equal("boom", field.ErrorMessage);
            Assert.Equal(0, field.Result);
        }
    }
}
