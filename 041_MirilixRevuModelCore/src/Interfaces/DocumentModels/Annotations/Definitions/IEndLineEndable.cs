using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has line ends (or end ending/caps).
/// </summary>
public interface IEndLineEndable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the end line style.
    /// </summary>
    LineEndEnum LineEndStyle { get; set; }

    /// <summary>
    ///     Gets or sets the end line scale.
    /// </summary>
    float LineEndScale { get; set; }

    /// <summary>
    ///     Gets a value indicating whether [end line enabled].
    /// </summary>
    bool LineEndEnabled { get; }
}
