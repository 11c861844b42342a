/*
 * Field contract that the checkbox, choice list, text, image and button field interfaces build on.
 * It adds access, display value, null state and widget border to the drawing members, plus value
 * entry returning bool, event dispatch, change notification and a validation message.
 */
using System;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMForm;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFAField : IXFAFieldDraw
    {
        Access FieldAccess { get; }
        string DisplayValue { get; }
        bool IsNull { get; }
        IBorder WidgetBorder { get; }

        bool PassValueToXFA(string pEnteredValue);
        void Event(EventActivity EventActivity);
        event EventHandler<ValueChangedEventArgs> ValueChanged;

        string ValidationMessage();
    }
}
