namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that is highlightable.
/// </summary>
public interface IHighlightable : IBaseModel
{
    /// <summary>
    ///     Gets or sets a value indicating whether the annotation is highlighted.
    /// </summary>
    bool Highlight { get; set; }
}
