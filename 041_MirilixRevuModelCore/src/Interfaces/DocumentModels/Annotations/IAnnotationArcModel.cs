namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an arc annotation.
/// </summary>
public interface IAnnotationArcModel : IAnnotationCircleModel
{
}
