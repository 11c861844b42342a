namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has can auto size its text.
/// </summary>
public interface IAutoSizeTextable
{
    /// <summary>
    ///     Gets or sets a value indicating whether [automatic size text].
    /// </summary>
    bool AutoSizeText { get; set; }
}
