namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a pen (ink) annotation.
/// </summary>
public interface IAnnotationInkModel : IAnnotationMarkupModel
{
}
