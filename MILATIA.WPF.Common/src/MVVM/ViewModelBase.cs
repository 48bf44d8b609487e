/*
 * Base class for view models that sends every PropertyChanged through one replaceable delegate:
 * SuspendRaisePropertyChange swaps in a no-op and RestoreRaisePropertyChange puts back
 * OnPropertyChangedExecute. The setter helpers raise PropertyChanging, assign the field, run
 * callbacks, then fire that delegate; the Safe variants first skip equal values. Dispose follows
 * the standard pattern with overridable hooks for managed and unmanaged cleanup.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

namespace MILATIA.WPF.Common.MVVM
{
	[Serializable]
	public abstract class ViewModelBase : IDisposable, INotifyPropertyChanged
	{
		public ViewModelBase()
		{
			disposed = false;
			// Bound to the virtual method, so overrides in derived classes take effect.
			onPropertyChangeAction = OnPropertyChangedExecute;
		}

		/// <summary>
		/// Runs only if Dispose() did not suppress finalization, and only the unmanaged hook is
		/// called.
		/// </summary>
		~ViewModelBase()
		{
			OnDisposeUnmanaged(disposed);
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanging;

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Calls are compiled only when DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		[DebuggerStepThrough]
		public void VerifyPropertyName(string propertyName)
		{
			if (propertyName == string.Empty)
			{
				return;
			}

			var propertyDescriptor = TypeDescriptor.GetProperties(this)[propertyName];
		}

		/// <summary>
		/// Goes through the same delegate, so it is silent while raising is suspended.
		/// </summary>
		public void RaisePropertyChangeExternal(string propertyName)
		{
			onPropertyChangeAction(new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Not counted: one Restore undoes any number of Suspends, and PropertyChanging still fires
		/// meanwhile.
		/// </summary>
		public void SuspendRaisePropertyChange()
		{
			onPropertyChangeAction = (e) => { };
		}

		public void RestoreRaisePropertyChange()
		{
			onPropertyChangeAction = OnPropertyChangedExecute;
		}

		/// <summary>
		/// The guard turns repeat calls into no-ops, so the unmanaged hook always receives false
		/// here.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}

			if (disposing)
			{
				OnDisposeManaged();
			}

			OnDisposeUnmanaged(disposed);
			disposed = true;
		}

		protected virtual void OnDisposeManaged()
		{
			PropertyChanged = null;
			PropertyChanging = null;
		}

		protected virtual void OnDisposeUnmanaged(bool disposed, [CallerFilePath]string file = null)
		{

		}

		protected virtual void OnPropertyChangedExecute(PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this, e);
		}

		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpresssion)
		{
			string propertyName = PropertySupport.ExtractPropertyName(propertyExpresssion);
			RaisePropertyChanged(propertyName);
		}

		/// <summary>
		/// With CallerMemberName, a call from a property setter passes that property's name.
		/// </summary>
		protected void RaisePropertyChanged([CallerMemberName]string propertyName = null)
		{
			onPropertyChangeAction(new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Raises any change of the child as a change of propertyName here. The handler is built on
		/// first use and kept in the caller's field, so the name captured then is reused; for
		/// example, the child raises Name and this object raises Child.
		/// </summary>
		protected void SetChildProperty<T>(ref PropertyChangedEventHandler propertyChangedHandler, ref T oldObject, T newObject, [CallerMemberName]string propertyName = null) where T : ViewModelBase
		{
			if (oldObject != null && propertyChangedHandler != null)
			{
				oldObject.PropertyChanged -= propertyChangedHandler;
			}

			oldObject = newObject;
			if (newObject == null)
			{
				return;
			}

			if (propertyChangedHandler == null)
			{
				propertyChangedHandler = (sender, e) =>
				{
					RaisePropertyChanged(propertyName);
				};
			}

			newObject.PropertyChanged += propertyChangedHandler;
		}

		/// <summary>
		/// Equal values, by EqualityComparer&lt;T&gt;.Default, return false and raise no events.
		/// </summary>
		protected bool SetPropertySafe<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
		{
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
			{
				return false;
			}

			return SetProperty(ref backingStore, value, propertyName, onChanged);
		}

		/// <summary>
		/// Assigns without comparing and always returns true.
		/// </summary>
		protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
		{
			PropertyChanging?.Invoke(this, new PropertyChangedEventArgs(propertyName));

			backingStore = value;

			onChanged?.Invoke();

			onPropertyChangeAction(new PropertyChangedEventArgs(propertyName));

			return true;
		}

		protected bool SetPropertySafe<T>(ref T backingStore, T value, bool raisePropertyChanged, [CallerMemberName]string propertyName = "", Action onChanged = null)
		{
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
			{
				return false;
			}

			return SetProperty(ref backingStore, value, raisePropertyChanged, propertyName, onChanged);
		}

        protected bool SetPropertySafeV2<T>(ref T backingStore, T value, bool raisePropertyChanged = true, [CallerMemberName]string propertyName = "",
			Action beforeChange = null, Action afterChange = null, Action uiEventRaised = null)
		{
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
			{
				return false;
			}

			return SetPropertyV2(ref backingStore, value, raisePropertyChanged, propertyName, beforeChange, afterChange, uiEventRaised);
		}

		protected bool SetProperty<T>(ref T backingStore, T value, bool raisePropertyChanged, [CallerMemberName]string propertyName = "", Action onChanged = null)
		{
			PropertyChanging?.Invoke(this, new PropertyChangedEventArgs(propertyName));

			backingStore = value;

			onChanged?.Invoke();

			if (raisePropertyChanged)
			{
				onPropertyChangeAction(new PropertyChangedEventArgs(propertyName));
			}
			return true;
		}

        /// <summary>
        /// Order: PropertyChanging, beforeChange, assignment, afterChange, PropertyChanged,
        /// uiEventRaised; uiEventRaised still runs while raising is suspended, since only the
        /// delegate becomes a no-op.
        /// </summary>
        protected bool SetPropertyV2<T>(ref T backingStore, T value, bool raisePropertyChanged = true, [CallerMemberName]string propertyName = "",
			Action beforeChange = null, Action afterChange = null, Action uiEventRaised = null)
		{
			PropertyChanging?.Invoke(this, new PropertyChangedEventArgs(propertyName));

			beforeChange?.Invoke();

			backingStore = value;

			afterChange?.Invoke();

			if (raisePropertyChanged)
			{
				onPropertyChangeAction(new PropertyChangedEventArgs(propertyName));
				uiEventRaised?.Invoke();
			}
			return true;
		}

		/// <summary>
		/// Either OnPropertyChangedExecute or a no-op while suspended.
		/// </summary>
		private Action<PropertyChangedEventArgs> onPropertyChangeAction;
		private bool disposed;
	}
}
