namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an annotation that can have its segments shown.
/// </summary>
public interface ICanShowSegments : IBaseModel
{
    /// <summary>
    ///     Gets or sets a value indicating whether to show segments.
    /// </summary>
    bool ShowSegments { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether to align on segment.
    /// </summary>
    bool AlignOnSegment { get; set; }
}
