using System;

namespace Mirilix.Revu.Model.Core.Attributes;

/// <summary>
///     Names the translation token of the tooltip a properties pane shows for the property.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class TranslateTooltipAttribute : Attribute
{
    public TranslateTooltipAttribute(string pTokenName)
    {
        TokenName = pTokenName;
    }

    public string TokenName { get; }
}
