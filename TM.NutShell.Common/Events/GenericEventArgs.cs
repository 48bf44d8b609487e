using System;

namespace TM.NutShell.Common.Events
{
    /// <summary>
    /// Event arguments that carry one value.
    /// </summary>
    public class GenericEventArgs<T> : EventArgs
    {
        public GenericEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
