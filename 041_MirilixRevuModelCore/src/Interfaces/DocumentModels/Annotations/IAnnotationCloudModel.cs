namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a cloud annotation.
/// </summary>
public interface IAnnotationCloudModel : IAnnotationPolygonModel
{
}
