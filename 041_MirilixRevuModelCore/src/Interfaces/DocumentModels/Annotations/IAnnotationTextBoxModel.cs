namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a text box annotation.
/// </summary>
public interface IAnnotationTextBoxModel : IAnnotationFreeTextModel
{
}
