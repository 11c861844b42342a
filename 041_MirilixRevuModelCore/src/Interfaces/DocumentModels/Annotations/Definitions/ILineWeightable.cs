namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has a line weight.
/// </summary>
public interface ILineWeightable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the line weight.
    /// </summary>
    float LineWeight { get; set; }
}
