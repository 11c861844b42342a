namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an area measurement.
/// </summary>
public interface IAnnotationMeasureAreaModel : IAnnotationPolygonModel
{
}
