using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;
using System.IO;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a file attachment annotation.
/// </summary>
public interface IAnnotationFileAttachmentModel : IAnnotationMarkupModel, ILayerable, IOpacitable
{
    /// <summary>
    ///     The name of the attachment.
    /// </summary>
    /// <remarks>This name is the actual stored value and does not depend on <see cref="HasAttachment"/>.</remarks>
    string FileName { get; }

    /// <summary>
    ///     The icon color.
    /// </summary>
    BBColor IconColor { get; set; }

    /// <summary>
    ///     The <see cref="FileAttachmentIconEnum">icon</see> to be displayed.
    /// </summary>
    FileAttachmentIconEnum Icon { get; set; }

    /// <summary>
    ///     Gets a value indicating whether the file attachment has an embedded
    ///     <see cref="Stream"/>.
    /// </summary>
    bool HasAttachment { get; }

    /// <summary>
    ///     Gets or sets a value indicating whether the attachment's file name is
    ///     displayed beneath the icon.
    /// </summary>
    bool ShowFileName { get; set; }
}
