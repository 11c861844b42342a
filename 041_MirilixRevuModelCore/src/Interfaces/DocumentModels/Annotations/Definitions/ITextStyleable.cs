namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has the ability to show <see cref="ITextStyleModel" />.
/// </summary>
public interface ITextStyleable : IBaseModel
{
    /// <summary>
    /// Read-only reference; change the text style through its properties, where null means mixed
    /// values.
    /// </summary>
    ITextStyleModel TextStyle { get; }
}
