using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that have <see cref="LineStartStyle" /> methods.
/// </summary>
public interface IStartLineEndable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the start line style.
    /// </summary>
    LineEndEnum LineStartStyle { get; set; }

    /// <summary>
    ///     Gets or sets the start line scale.
    /// </summary>
    float LineStartScale { get; set; }
}
