using Mirilix.Core.Graphics;
using Mirilix.Fonts;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing a TextStyle model.
/// </summary>
public interface ITextStyleModel : IBaseModel, IEditable
{
    /// <summary>
    ///     Gets or sets the font that will be displayed. When getting a <i>null</i> value signifies multiple values.
    /// </summary>
    IFontItem FontItem { get; set; }

    /// <summary>
    ///     Gets or sets the size of the font. When getting a <i>null</i> value signifies multiple values.
    /// </summary>
    float? Size { get; set; }

    /// <summary>
    ///     Gets or sets the color of the font. When getting a <i>null</i> value signifies multiple values.
    /// </summary>
    BBColor? Color { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this font is bold. When getting a <i>null</i> value signifies multiple
    ///     values.
    /// </summary>
    bool? IsBold { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this <see cref="ITextStyleModel" /> is italic. When getting a
    ///     <i>null</i> value signifies multiple values.
    /// </summary>
    bool? IsItalic { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this <see cref="ITextStyleable" /> is strike through. When getting a
    ///     <i>null</i> value signifies multiple values.
    /// </summary>
    bool? IsStrikeThrough { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this <see cref="ITextStyleable" /> is underlined.When getting a
    ///     <i>null</i> value signifies multiple values.
    /// </summary>
    bool? IsUnderline { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this font is sub script. When getting a <i>null</i> value signifies multiple
    ///     values.
    /// </summary>
    bool? IsSubscript { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this font is super script. When getting a <i>null</i> value signifies
    ///     multiple values.
    /// </summary>
    bool? IsSuperScript { get; set; }
}
