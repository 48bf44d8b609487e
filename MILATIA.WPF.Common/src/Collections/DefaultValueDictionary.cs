/*
 * Dictionary whose indexer getter creates, stores and returns a value from a caller-supplied
 * factory when the key is missing. Every constructor mirrors a Dictionary constructor and rejects
 * a null factory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MILATIA.WPF.Common.Collections
{
	public class DefaultValueDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		/// <summary>
		/// Called once per missing key read through the indexer, so a factory returning new objects
		/// gives each key its own instance.
		/// </summary>
		private Func<TValue> createDefaultValue;
		public DefaultValueDictionary(Func<TValue> createDefaultValue)
		{
			if (createDefaultValue == null)
			{
				throw new ArgumentNullException("createDefaultValue");
			}
			this.createDefaultValue = createDefaultValue;
		}

		public DefaultValueDictionary(Func<TValue> createDefaultValue, int capacity) : base(capacity)
		{
			if (createDefaultValue == null)
			{
				throw new ArgumentNullException("createDefaultValue");
			}
			this.createDefaultValue = createDefaultValue;
		}

		public DefaultValueDictionary(Func<TValue> createDefaultValue, IEqualityComparer<TKey> comparer) : base(comparer)
		{
			if (createDefaultValue == null)
			{
				throw new ArgumentNullException("createDefaultValue");
			}
			this.createDefaultValue = createDefaultValue;
		}

		public DefaultValueDictionary(Func<TValue> createDefaultValue, IDictionary<TKey, TValue> dictionary) : base(dictionary)
		{
			if (createDefaultValue == null)
			{
				throw new ArgumentNullException("createDefaultValue");
			}
			this.createDefaultValue = createDefaultValue;
		}

		public DefaultValueDictionary(Func<TValue> createDefaultValue, int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer)
		{
			if (createDefaultValue == null)
			{
				throw new ArgumentNullException("createDefaultValue");
			}
			this.createDefaultValue = createDefaultValue;
		}

		/// <summary>
		/// The base restores only the entries from info; the factory is not part of that data and
		/// must be passed in again.
		/// </summary>
		public DefaultValueDictionary(Func<TValue> createDefaultValue, SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (createDefaultValue == null)
			{
				throw new ArgumentNullException("createDefaultValue");
			}
			this.createDefaultValue = createDefaultValue;
		}
		public DefaultValueDictionary(Func<TValue> createDefaultValue, IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer)
		{
			if (createDefaultValue == null)
			{
				throw new ArgumentNullException("createDefaultValue");
			}
			this.createDefaultValue = createDefaultValue;
		}

		/// <summary>
		/// Declared with new, so it hides the base indexer only when the object is used through
		/// this type; reads through Dictionary or IDictionary references, TryGetValue and
		/// ContainsKey never create entries.
		/// </summary>
		public new TValue this[TKey key]
		{
			get
			{
				TValue value;
				if (TryGetValue(key, out value))
				{
					return base[key];
				}

				// Example: with factory () => 0, reading d["a"] on an empty dictionary stores 0
				// under "a" and returns it, and Count becomes 1.
				base[key] = value = createDefaultValue();
				return value;
			}

			set
			{
				base[key] = value;
			}
		}
	}
}
