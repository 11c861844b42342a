/*
 * Read-only view of a radio-button group: access, chosen value, value entry returning success,
 * reset, event dispatch and a value-changed event.
 */
using System;

using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMForm;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFAExclusionGroup : IXFAContent
    {
        Access FieldAccess { get; }
        string RadioValue { get;}
        bool PassValueToXFA(string pEnteredValue);
        void ResetValue();
        void Event(EventActivity EventActivity);
        event EventHandler<ValueChangedEventArgs> ValueChanged;
    }
}
