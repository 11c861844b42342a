using System;

namespace Mirilix.Revu.Model.Core.Attributes;

/// <summary>
///     Marks a property a properties pane edits with the layer selector.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LayerSelectorAttribute : Attribute
{
}
