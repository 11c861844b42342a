/*
 * Event data for a value change, carrying only whether the change should be broadcast. Its
 * constructor is internal.
 */
using System;

namespace Mirilix.Core.XFA.DOMForm
{
    public class ValueChangedEventArgs : EventArgs
    {
        public bool BroadcastChange { get; private set; }

        internal ValueChangedEventArgs(bool broadcastChange)
        {
            BroadcastChange = broadcastChange;
        }
    }
}
