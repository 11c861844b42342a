namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an underline annotation.
/// </summary>
public interface IAnnotationUnderlineModel : IAnnotationMarkupModel
{
}
