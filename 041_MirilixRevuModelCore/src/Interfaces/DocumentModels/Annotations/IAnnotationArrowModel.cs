namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an arrow annotation.
/// </summary>
public interface IAnnotationArrowModel : IAnnotationLineModel
{
}
