namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a volume measurement.
/// </summary>
public interface IAnnotationMeasureVolumeModel : IAnnotationPolygonModel
{
}
