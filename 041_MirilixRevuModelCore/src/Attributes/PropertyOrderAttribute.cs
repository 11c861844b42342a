using System;

namespace Mirilix.Revu.Model.Core.Attributes;

/// <summary>
///     The place of the property among the others a properties pane shows, lowest first.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class PropertyOrderAttribute : Attribute
{
    public PropertyOrderAttribute(int pOrder)
    {
        Order = pOrder;
    }

    public int Order { get; }
}
