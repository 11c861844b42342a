namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a pen (ink) annotation.
/// </summary>
public interface IAnnotationInkModel : IAnnotationMarkupModel
{
    /// <summary>
    ///     Gets or sets a value indicating whether the ink is drawn as a highlighter rather than a pen.
    /// </summary>
    bool Highlight { get; set; }
}
