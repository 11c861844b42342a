namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a form field widget.
/// </summary>
public interface IAnnotationWidgetModel : IAnnotationModel
{
}
