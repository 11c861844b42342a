/*
 * Event data carrying the previous and the new value of a change, both fixed at construction.
 */
using System;

namespace Mirilix.ComponentModel
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T pOldValue, T pNewValue)
        {
            OldValue = pOldValue;
            NewValue = pNewValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
    }
}
