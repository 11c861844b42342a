using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has the ability to have slope.
/// </summary>
public interface ISupportsSlope : IBaseModel
{
    /// <summary>
    ///     Gets or sets the slope type.
    /// </summary>
    SlopeTypeEnum SlopeType { get; set; }

    /// <summary>
    ///     Gets or sets the slope.
    /// </summary>
    float Slope { get; set; }

    /// <summary>
    ///     Gets or sets the pitch run.
    /// </summary>
    float PitchRun { get; set; }
}
