namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a sound annotation.
/// </summary>
public interface IAnnotationSoundModel : IAnnotationMarkupModel
{
}
