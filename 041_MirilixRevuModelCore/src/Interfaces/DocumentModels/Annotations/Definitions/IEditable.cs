namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has an editable property.
/// </summary>
public interface IEditable : IBaseModel
{
    /// <summary>
    ///     Gets a value indicating whether this <see cref="IEditable" /> is editable.
    /// </summary>
    bool IsEditable { get; }
}
