using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has the ability to have depth.
/// </summary>
public interface ISupportsDepth : IBaseModel
{
    /// <summary>
    ///     Gets or sets the depth.
    /// </summary>
    float Depth { get; set; }

    /// <summary>
    ///     Gets the wall area.
    /// </summary>
    float WallArea { get; }

    /// <summary>
    ///     Gets or sets the depth unit.
    /// </summary>
    MeasureUnit DepthUnit { get; set; }
}
