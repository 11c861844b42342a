namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing the popup window of a markup.
/// </summary>
public interface IAnnotationPopupModel : IAnnotationModel
{
}
