/*
 * Describes a count measurement annotation that joins caption, depth, label and count, length,
 * area and volume measurement contracts with its own icon styling.
 */
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a measure count annotation.
/// </summary>
public interface IAnnotationMeasureCountModel : IAnnotationMarkupModel, ILayerable, ITextStyleable, ICaptionable, 
    ISupportsDepth, IOpacitable, ILabelable, ICountMeasurable, IVolumeMeasurable, IAreaMeasurable, ILengthMeasurable,
    IContainsWidthAndHeight, IMeasurable
{
    /// <summary>
    /// Typed as the same count interface, so one count model can refer to another.
    /// </summary>
    IAnnotationMeasureCountModel Parent { get; }
    float IconScale { get; set; }
    MeasureCountStyleEnum Style { get; set; }
    BBColor Color { get; set; }
}
