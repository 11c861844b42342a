namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a caret annotation.
/// </summary>
public interface IAnnotationCaretModel : IAnnotationMarkupModel
{
}
