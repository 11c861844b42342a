namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a rectangular area sketch.
/// </summary>
public interface IAnnotationSketchRectangleModel : IAnnotationMeasureAreaModel, Definitions.ICaptionable, Units.ILengthMeasurable,
    Definitions.ILabelable, Definitions.ITextStyleable, Definitions.ISupportsSlope, Definitions.ICanShowSegments
{
}
