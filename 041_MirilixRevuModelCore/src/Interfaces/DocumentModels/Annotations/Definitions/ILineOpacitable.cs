namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has line opacity.
/// </summary>
public interface ILineOpacitable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the line opacity.
    /// </summary>
    float LineOpacity { get; set; }
}
