using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TM.NutShell.Common.Core.Types
{
    /// <summary>
    /// Base of the serializable models that notify changes of their properties.
    /// </summary>
    [Serializable]
    public abstract class Bindable : INotifyPropertyChanged, IDisposable
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value when it differs, without notifying; true when it did.
        /// </summary>
        protected bool Set<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            return true;
        }

        /// <summary>
        /// Stores the value when it differs and notifies the change; true when it did.
        /// </summary>
        protected bool SetNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!Set(ref field, value))
            {
                return false;
            }

            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            OnDisposeManaged();
            PropertyChanged = null;
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDisposeManaged()
        {
        }
    }
}
