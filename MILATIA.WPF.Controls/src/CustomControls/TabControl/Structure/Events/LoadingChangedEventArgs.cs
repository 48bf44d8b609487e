/*
 * Carries the previous and the new value of a boolean loading flag, fixed at construction, for
 * handlers of a loading-changed event.
 */
using System;

namespace MILATIA.WPF.Controls.CustomControls.TabControl.Structure.Events
{
    public class LoadingChangedEventArgs : EventArgs
    {
        public LoadingChangedEventArgs(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }
    }
}
