/*
 * Event data pairing the form element whose value changed, readable only inside the assembly, with
 * the caller's BroadcastChange flag.
 */
using System;

namespace Mirilix.XFA.DOMForm
{
    public class ValueChangedEventArgs : EventArgs
    {
        internal FormDOMElement FormDOMElement { get; private set; }

        public bool BroadcastChange { get; private set; }

        internal ValueChangedEventArgs( FormDOMElement fde, bool broadcastChange )
        {
            BroadcastChange = broadcastChange;
            this.FormDOMElement = fde;
        }
    }
}
