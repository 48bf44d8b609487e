/*
 * Tracks, per instance, which marked properties of T differ from stored defaults. A static table
 * built once per T maps each property name to a bit index; when T carries DataTypeValueAttribute
 * every public instance property is included, otherwise only properties carrying it.
 * SetDefaultValue records defaults, ValueChanged compares a new value with the default and sets or
 * clears the matching bit, and Count and HasChange follow the set bits. Null or unknown names are
 * ignored.
 */
using MILATIA.WPF.Common.Attribute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace MILATIA.WPF.Common.Helpers
{
	public class DefaultValueDescriptor<T>
	{
		private static readonly IReadOnlyDictionary<string, int> PropertyIndices = GetPropertyIndices();
		private readonly BitArray changedValues;
		private readonly object[] defaultValues;

		public DefaultValueDescriptor()
		{
			changedValues = new BitArray(PropertyIndices.Count);
			defaultValues = new object[PropertyIndices.Count];
		}

		public int Count { get; private set; }
		public bool HasChange { get; private set; }

		public void SetDefaultValue<TValue>(string propertyName, TValue item)
		{
			int index = 0;
			if (propertyName == null || !PropertyIndices.TryGetValue(propertyName, out index))
			{
				return;
			}

			defaultValues[index] = item;
		}

		public TValue GetDefaultValue<TValue>(string propertyName)
		{
			int index = 0;
			if (propertyName == null || !PropertyIndices.TryGetValue(propertyName, out index))
			{
				return default(TValue);
			}
			if (!(defaultValues[index] is TValue))
			{
				return default(TValue);
			}

			return (TValue)defaultValues[index];
		}

		public void ValueChanged<TValue>(string propertyName, TValue value)
		{
			int index = 0;
			if (propertyName == null || !PropertyIndices.TryGetValue(propertyName, out index))
			{
				return;
			}

			// A stored default of another type, or null, is compared as default(TValue); a stored
			// int 5 against ValueChanged<long>(name, 5L) counts as changed.
			var cachedValue = defaultValues[index] is TValue ? (TValue)defaultValues[index] : default(TValue);
			SetChangedValue(index, !EqualityComparer<TValue>.Default.Equals(value, cachedValue));
		}

		public bool IsValueChanged(string propertyName)
		{
			int index = 0;
			if (propertyName == null || !PropertyIndices.TryGetValue(propertyName, out index))
			{
				return false;
			}

			return changedValues.Get(index);
		}

		/// <summary>
		/// Resets change bits only; stored defaults are kept.
		/// </summary>
		public void Clear()
		{
			lock (changedValues.SyncRoot)
			{
				Count = 0;
				HasChange = false;
				changedValues.SetAll(false);
			}
		}

		private static IReadOnlyDictionary<string, int> GetPropertyIndices()
		{
			Dictionary<string, int> indices = new Dictionary<string, int>();
			var type = typeof(T);
			bool hasAttribute = type.GetCustomAttribute(typeof(DataTypeValueAttribute), true) != null;
			foreach (var propertyInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (hasAttribute || propertyInfo.GetCustomAttribute(typeof(DataTypeValueAttribute)) != null)
				{
					// Indices follow the order GetProperties returns, starting at 0.
					indices.Add(propertyInfo.Name, indices.Count);
				}
			}
			return indices;
		}

		/// <summary>
		/// Count moves only when a bit flips: bits 0 and 2 set give Count 2, and clearing bit 2
		/// gives 1 with HasChange still true.
		/// </summary>
		private void SetChangedValue(int index, bool value)
		{
			if (changedValues.Get(index) == value)
			{
				return;
			}

			lock (changedValues.SyncRoot)
			{
				Count += value ? 1 : -1;
				HasChange = Count > 0;
				changedValues.Set(index, value);
			}
		}
	}
}
