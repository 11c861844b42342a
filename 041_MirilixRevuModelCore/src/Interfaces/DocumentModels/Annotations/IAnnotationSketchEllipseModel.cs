namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an elliptical area sketch.
/// </summary>
public interface IAnnotationSketchEllipseModel : IAnnotationMeasureAreaModel
{
}
