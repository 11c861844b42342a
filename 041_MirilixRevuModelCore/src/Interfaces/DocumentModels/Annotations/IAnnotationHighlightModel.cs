namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a highlight annotation.
/// </summary>
public interface IAnnotationHighlightModel : IAnnotationMarkupModel
{
}
