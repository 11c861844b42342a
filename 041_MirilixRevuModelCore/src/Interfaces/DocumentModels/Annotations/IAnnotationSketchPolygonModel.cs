namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a freehand polygon sketch.
/// </summary>
public interface IAnnotationSketchPolygonModel : IAnnotationMeasureAreaModel, Definitions.ICaptionable, Units.ILengthMeasurable
{
}
