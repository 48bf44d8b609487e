/*
 * Keeps a non-negative count per key: Increase adds positive amounts, Decrease subtracts but stops
 * at zero and ignores unknown keys, and GetCount gives 0 for null or absent keys.
 */
using System.Collections.Generic;

namespace MILATIA.WPF.Common.Helpers
{
	public class KeyCounter<T>
	{
		private Dictionary<T, int> counter;
		public KeyCounter()
		{
			counter = new Dictionary<T, int>();
		}

		public void Increase(T key, int value = 1)
		{
			if (key == null || value <= 0)
			{
				return;
			}

			if (!counter.ContainsKey(key))
			{
				counter[key] = value;
				return;
			}

			counter[key] += value;
		}

		public void Decrease(T key, int value = 1)
		{
			if (key == null || value <= 0)
			{
				return;
			}

			int number = 0;
			if (counter.TryGetValue(key, out number))
			{
				// Example: count 3 minus 5 stores 0, and the entry is kept rather than removed.
				counter[key] = value > number ? 0 : number - value;
			}
		}

		public int GetCount(T key)
		{
			if (key == null)
			{
				return 0;
			}

			int count = 0;
			counter.TryGetValue(key, out count);
			return count;
		}
	}
}
