/*
 * Internal ForEach over any sequence, used by DisposeManager to visit every group.
 */
using System;
using System.Collections.Generic;

namespace MILATIA.WPF.Common.Extensions
{
	internal static class LinqExtensions
	{

		public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> function)
		{
			foreach (var item in enumerable)
			{
				function(item);
			}
		}
	}
}
