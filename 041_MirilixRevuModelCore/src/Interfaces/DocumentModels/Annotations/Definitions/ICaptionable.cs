using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that can be captionable.
/// </summary>
public interface ICaptionable : IBaseModel
{
    /// <summary>
    ///     Gets or sets a value indicating whether [show caption].
    /// </summary>
    bool ShowCaption { get; set; }

    /// <summary>
    ///     Gets or sets the caption types.
    /// </summary>
    MeasurementTypesEnu CaptionTypes { get; set; }

    /// <summary>
    /// The caption types this annotation can show; CaptionTypes should stay within this set.
    /// </summary>
    MeasurementTypesEnu SupportedCaptionTypes { get; }
}
