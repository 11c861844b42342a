namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an elliptical area sketch.
/// </summary>
public interface IAnnotationSketchEllipseModel : IAnnotationMeasureAreaModel, Definitions.ICaptionable, Units.ILengthMeasurable,
    Definitions.ILabelable, Definitions.ITextStyleable, Definitions.ISupportsSlope, Definitions.ICanShowSegments
{
}
