namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has Label.
/// </summary>
public interface ILabelable
{
    /// <summary>
    ///     Gets or sets the label.
    /// </summary>
    string Label { get; set; }
}
