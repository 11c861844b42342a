namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a dimension line annotation.
/// </summary>
public interface IAnnotationDimensionModel : IAnnotationLineModel, Definitions.ICaptionable
{
}
