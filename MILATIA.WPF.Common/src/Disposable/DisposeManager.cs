/*
 * Static registry that groups disposables under string ids: Register creates a group on first use
 * and appends to it, DisposeAll(id) disposes and drops one group, and DisposeAll() does so for
 * every group. Groups hold weak references, so objects already collected are skipped.
 */
using System;
using System.Collections.Generic;
using MILATIA.WPF.Common.Extensions;

namespace MILATIA.WPF.Common.Disposable
{
	public static class DisposeManager
	{
		static DisposeManager()
		{
			disposables = new Dictionary<string, DisposableCollection>();
		}

		/// <summary>
		/// A null id throws ArgumentNullException from the dictionary lookup.
		/// </summary>
		public static void Register(string id, IDisposable disposable)
		{
			DisposableCollection disposableCollection;
			if (disposables.TryGetValue(id, out disposableCollection))
			{
				disposableCollection.Add(disposable);
			}
			else
			{
				disposableCollection = new DisposableCollection();
				disposableCollection.Add(disposable);
				disposables[id] = disposableCollection;
			}
		}

		public static void DisposeAll(string id)
		{
			DisposableCollection disposableCollection;
			if (disposables.TryGetValue(id, out disposableCollection))
			{
				disposableCollection.DisposaAll();
				disposableCollection = null;
				disposables.Remove(id);
			}
		}

		public static void DisposeAll()
		{
			disposables.Values.ForEach((disposable) =>
			{
				disposable.DisposaAll();
				disposable = null;
			});

			disposables.Clear();
		}

		private static Dictionary<string, DisposableCollection> disposables;
	}
}
