namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has fill opacity.
/// </summary>
public interface IFillOpacitable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the fill opacity.
    /// </summary>
    float FillOpacity { get; set; }
}
