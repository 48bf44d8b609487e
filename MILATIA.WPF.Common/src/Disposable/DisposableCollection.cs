/*
 * Keeps weak references, so adding an object here does not keep it alive; DisposaAll disposes only
 * those still reachable, in insertion order, then empties the list.
 */
using System;
using System.Collections.Generic;

namespace MILATIA.WPF.Common.Disposable
{
	public class DisposableCollection
	{
		public DisposableCollection()
		{
			disposables = new List<WeakReference<IDisposable>>();
		}

		public void Add(IDisposable disposable)
		{
			disposables.Add(new WeakReference<IDisposable>(disposable));
		}

		public void DisposaAll()
		{
			IDisposable disposable = null;
			foreach (var weakRef in disposables)
			{
				if (weakRef.TryGetTarget(out disposable))
				{
					disposable.Dispose();
				}
			}
			disposables.Clear();
		}

		private List<WeakReference<IDisposable>> disposables;
	}
}
