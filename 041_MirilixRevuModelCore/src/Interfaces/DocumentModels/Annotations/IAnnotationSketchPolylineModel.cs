namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a freehand polyline sketch.
/// </summary>
public interface IAnnotationSketchPolylineModel : IAnnotationMeasurePerimeterModel
{
}
