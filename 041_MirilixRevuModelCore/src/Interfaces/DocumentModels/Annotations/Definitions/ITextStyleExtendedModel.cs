using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an extended TextStyle model.
/// </summary>
public interface ITextStyleExtendedModel : ITextStyleModel
{
    /// <summary>
    ///     Gets or sets the margin.
    /// </summary>
    float? Margin { get; set; }

    /// <summary>
    ///     Gets or sets the line height.
    /// </summary>
    float? LineHeight { get; set; }

    /// <summary>
    ///     Gets or sets the justification.
    /// </summary>
    HorizontalAlignmentEnum? Justification { get; set; }

    /// <summary>
    ///     Gets or sets the vertical alignment.
    /// </summary>
    VerticalAlignmentEnum? VerticalAlignment { get; set; }
}
