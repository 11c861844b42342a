namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a movie annotation.
/// </summary>
public interface IAnnotationMovieModel : IAnnotationModel
{
}
