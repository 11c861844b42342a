namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a shape bounded by its rectangle.
/// </summary>
public interface IAnnotationRectBaseModel : IAnnotationShapeBaseModel
{
}
