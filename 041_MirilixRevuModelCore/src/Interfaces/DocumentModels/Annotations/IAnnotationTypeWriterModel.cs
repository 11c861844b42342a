namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a typewriter annotation.
/// </summary>
public interface IAnnotationTypeWriterModel : IAnnotationFreeTextModel
{
}
