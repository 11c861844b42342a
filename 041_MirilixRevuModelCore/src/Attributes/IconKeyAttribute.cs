using System;

namespace Mirilix.Revu.Model.Core.Attributes;

/// <summary>
///     Names the icon a properties pane shows for the class it marks.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class IconKeyAttribute : Attribute
{
    public IconKeyAttribute(string pKey)
    {
        Key = pKey;
    }

    public string Key { get; }
}
