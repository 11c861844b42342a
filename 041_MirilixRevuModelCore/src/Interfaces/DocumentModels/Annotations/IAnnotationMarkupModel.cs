using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a markup annotation. This is any annotation that is not a link,
///     widget, media clip, or sound.
/// </summary>
public interface IAnnotationMarkupModel : IAnnotationModel, ILayerable
{
    /// <summary>
    ///     Gets or sets the subject of the annotation.
    /// </summary>
    string Subject { get; set; }

    /// <summary>
    ///     Gets a value indicating whether this annotation is a parent of a group.
    /// </summary>
    bool IsGroupParent { get; }

    /// <summary>
    ///     Gets a value indicating whether this annotation is a child of a group.
    /// </summary>
    bool IsGroupChild { get; }

    /// <summary>
    ///     Gets the parent group of this annotation if it has one.
    /// </summary>
    IAnnotationGroupModel GroupParent { get; }
}
