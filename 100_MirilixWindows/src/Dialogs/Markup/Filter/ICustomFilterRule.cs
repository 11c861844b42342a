/*
 * Describes a filter rule by its control kind, whether it is editable, and whether it shows units.
 */
using System;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    public interface ICustomFilterRule
    {
        bool IsEditable { get; }
        bool ShowUnits { get; }
        CustomFilterControl Type { get; }

        String ToString();
    }
}
