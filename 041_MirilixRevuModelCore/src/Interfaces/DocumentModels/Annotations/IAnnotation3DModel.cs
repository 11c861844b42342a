namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a 3D annotation.
/// </summary>
public interface IAnnotation3DModel : IAnnotationModel
{
}
