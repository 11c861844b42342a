namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a strikeout annotation.
/// </summary>
public interface IAnnotationStrikeOutModel : IAnnotationMarkupModel
{
}
