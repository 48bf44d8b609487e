/*
 * Dictionary wrapper that reports changes for WPF binding: each value's PropertyChanged is
 * subscribed on Add, AddRange and indexer writes, and every change raises PropertyChanged for
 * Count, Item[], Keys and Values before CollectionChanged. Adds raise Add, replacements raise
 * Replace with new and old pairs, and Remove and Clear raise Reset. A value's own property change
 * is reported as a Replace of its entry with itself unless
 * StopCollectionChangedTriggeringOnPropertyChange is set. Reads pass straight to the inner
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace MILATIA.WPF.Common.Helpers
{
	public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged, IDisposable where TValue : INotifyPropertyChanged
	{
		public ObservableDictionary(object parent = null)
		{
			Dictionary = new Dictionary<TKey, TValue>();
			Parent = parent;
		}

		public ObservableDictionary(IDictionary<TKey, TValue> dictionary, object parent = null)
		{
			Dictionary = new Dictionary<TKey, TValue>(dictionary);
			Parent = parent;
		}

		public ObservableDictionary(IEqualityComparer<TKey> comparer, object parent = null)
		{
			Dictionary = new Dictionary<TKey, TValue>(comparer);
			Parent = parent;
		}

		public ObservableDictionary(int capacity, object parent = null)
		{
			Dictionary = new Dictionary<TKey, TValue>(capacity);
			Parent = parent;
		}

		public ObservableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer, object parent = null)
		{
			Dictionary = new Dictionary<TKey, TValue>(dictionary, comparer);
			Parent = parent;
		}

		public ObservableDictionary(int capacity, IEqualityComparer<TKey> comparer, object parent = null)
		{
			Dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
			Parent = parent;
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Stored here and cleared by Dispose; nothing else in this class reads it.
		/// </summary>
		public object Parent { get; set; }

		/// <summary>
		/// When true, value property changes are still received but raise no events; adds, removals
		/// and replacements still notify.
		/// </summary>
		public bool StopCollectionChangedTriggeringOnPropertyChange { get; set; }

		public int Count
		{
			get { return Dictionary.Count; }
		}

		public bool IsReadOnly
		{
			get { return Dictionary.IsReadOnly; }
		}

		public ICollection<TKey> Keys
		{
			get { return Dictionary.Keys; }
		}

		public ICollection<TValue> Values
		{
			get { return Dictionary.Values; }
		}

		/// <summary>
		/// Protected so derived types can reach the inner store; writes made directly through it
		/// bypass subscription and events.
		/// </summary>
		protected IDictionary<TKey, TValue> Dictionary { get; private set; }

		public TValue this[TKey key]
		{
			get { return Dictionary[key]; }
			// Adds when the key is missing and replaces otherwise, unlike Add, which throws on an
			// existing key.
			set { Insert(key, value, false); }
		}

		/// <summary>
		/// Handlers and Parent are dropped at once; unsubscribing the values and nulling Dictionary
		/// run on the thread pool, and the method returns before that finishes, so the instance
		/// must not be used afterwards.
		/// </summary>
		public async void Dispose()
		{
			PropertyChanged = null;
			CollectionChanged = null;
			Parent = null;
			await Task.Run(() =>
			{
				if (Dictionary?.Count > 0)
				{
					System.Threading.Tasks.Parallel.ForEach(Dictionary.Values, (item) => { item.PropertyChanged -= Item_PropertyChanged; });
				}
				Dictionary = null;
			});
		}

		public void Add(TKey key, TValue value)
		{
			Insert(key, value, true);
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Insert(item.Key, item.Value, true);
		}

		/// <summary>
		/// All keys are checked before any change, so a clash adds nothing; on success one Add
		/// event carries every new pair.
		/// </summary>
		public void AddRange(IDictionary<TKey, TValue> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("The items are null");
			}

			if (items.Count > 0)
			{
				if (items.Keys.Any((k) => Dictionary.ContainsKey(k)))
				{
					throw new ArgumentException("An item with the same key has already been added.");
				}

				foreach (var item in items)
				{
					item.Value.PropertyChanged += Item_PropertyChanged;
					Dictionary.Add(item);
				}

				// ToArray over the dictionary gives a KeyValuePair array, which serves as the
				// IList of new items.
				OnCollectionChanged(NotifyCollectionChangedAction.Add, items.ToArray());
			}
		}

		public void Clear()
		{
			if (Dictionary.Count > 0)
			{
				// Unsubscribe first so the cleared values no longer forward changes.
				foreach (var value in Dictionary.Values)
				{
					value.PropertyChanged -= Item_PropertyChanged;
				}
				Dictionary.Clear();
				OnCollectionChanged();
			}
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return Dictionary.Contains(item);
		}

		public bool ContainsKey(TKey key)
		{
			return Dictionary.ContainsKey(key);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			Dictionary.CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return Dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)Dictionary).GetEnumerator();
		}

		/// <summary>
		/// A missing key leaves value at its default, so the null check avoids unsubscribing from
		/// nothing when TValue is a reference type; Reset is raised only if an entry was removed.
		/// </summary>
		public bool Remove(TKey key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("The key is null");
			}

			TValue value;
			Dictionary.TryGetValue(key, out value);

			if (value != null)
			{
				value.PropertyChanged -= Item_PropertyChanged;
			}
			var ret = Dictionary.Remove(key);
			if (ret)
			{
				OnCollectionChanged();
			}
			return ret;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return Remove(item.Key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return Dictionary.TryGetValue(key, out value);
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Shared by Add (add true) and the indexer setter. Example: key k holds a, and this[k] = b
		/// with b not equal to a moves the subscription from a to b and raises Replace with (k, b)
		/// new and (k, a) old; setting this[k] = b again raises nothing.
		/// </summary>
		private void Insert(TKey key, TValue value, bool add)
		{
			if (key == null)
			{
				throw new ArgumentNullException("The key is null");
			}

			TValue item;
			if (Dictionary.TryGetValue(key, out item))
			{
				if (add)
				{
					throw new ArgumentException("An item with the same key has already been added.");
				}
				else if (object.Equals(item, value))
				{
					//Single value and the property doesn't change, do nothing
				}
				else
				{
					item.PropertyChanged -= Item_PropertyChanged;
					value.PropertyChanged += Item_PropertyChanged;
					Dictionary[key] = value;
					OnCollectionChanged(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, item));
				}
			}
			else
			{
				value.PropertyChanged += Item_PropertyChanged;
				Dictionary[key] = value;
				OnCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
			}
		}

		/// <summary>
		/// The entry is found by reference in a linear scan; if one object sits under several keys,
		/// only the first found is reported.
		/// </summary>
		private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is TValue && !StopCollectionChangedTriggeringOnPropertyChange)
			{
				// The changed value is reported as a replacement of its own entry.
				KeyValuePair<TKey, TValue> item = Dictionary.FirstOrDefault(pair => ReferenceEquals(pair.Value, sender));
				OnCollectionChanged(NotifyCollectionChangedAction.Replace, item, item);
			}
		}

		/// <summary>
		/// Every overload raises the property notifications first, then CollectionChanged.
		/// </summary>
		private void OnCollectionChanged()
		{
			OnPropertyChanged();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> changedItem)
		{
			OnPropertyChanged();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, changedItem));
		}

		private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> newItem, KeyValuePair<TKey, TValue> oldItem)
		{
			OnPropertyChanged();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, newItem, oldItem));
		}

		private void OnCollectionChanged(NotifyCollectionChangedAction action, IList newItems)
		{
			OnPropertyChanged();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, newItems));
		}

		/// <summary>
		/// Item[] is the name WPF bindings use to refresh indexer paths.
		/// </summary>
		private void OnPropertyChanged()
		{
			OnPropertyChanged("Count");
			OnPropertyChanged("Item[]");
			OnPropertyChanged("Keys");
			OnPropertyChanged("Values");
		}
	}
}
