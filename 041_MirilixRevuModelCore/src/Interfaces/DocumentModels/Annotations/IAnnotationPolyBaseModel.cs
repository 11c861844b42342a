namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a shape made of a point list (polyline, polygon).
/// </summary>
public interface IAnnotationPolyBaseModel : IAnnotationShapeBaseModel
{
}
