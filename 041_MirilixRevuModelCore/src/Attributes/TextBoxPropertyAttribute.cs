using System;

namespace Mirilix.Revu.Model.Core.Attributes;

/// <summary>
///     Marks a property a properties pane edits in a text box, captioned by the translation token it names.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class TextBoxPropertyAttribute : Attribute
{
    public TextBoxPropertyAttribute(string pTokenName)
    {
        TokenName = pTokenName;
    }

    public string TokenName { get; }
}
