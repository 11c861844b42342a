using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Fonts.RichText
{
    /// <summary>
    /// Represents item of RichTextCopyItem group.
    /// </summary>
    public interface IRichTextCopyItemItem
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets the styles.
        /// </summary>
        Dictionary<string, string> Styles { get; set; }

        /// <summary>
        /// Gets or sets the alignment.
        /// </summary>
        HorizontalAlignmentEnum Alignment { get; set; }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets the font stretch.
        /// </summary>
        string FontStretch { get; set; }

        /// <summary>
        /// Gets or sets the font style.
        /// </summary>
        Standard14.FontStyleEnu FontStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text has strikethrough.
        /// </summary>
        bool Strikethrough { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is superscript.
        /// </summary>
        bool Superscript { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is subscript.
        /// </summary>
        bool Subscript { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text has underline.
        /// </summary>
        bool Underline { get; set; }

        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        BBColor TextColor { get; set; }

        /// <summary>
        /// Gets or sets the size of the text.
        /// </summary>
        float TextSize { get; set; }

        /// <summary>
        /// Transform HorizontalAlignmentEnum to string format.
        /// </summary>
        /// <param name="pAlignment">The alignment of text.</param>
        /// <returns>String representation of text alignment.</returns>
        string AlignmentToString(HorizontalAlignmentEnum pAlignment);

        /// <summary>
        /// Transforms from HorizontalAlignmentEnum string format to HorizontalAlignmentEnum.
        /// </summary>
        /// <param name="pValue">The alignment value as a string.</param>
        /// <param name="pAlignment">The alignment of text.</param>
        /// <returns>Success.</returns>
        bool TryParseAlignment(string pValue, out HorizontalAlignmentEnum pAlignment);
    }
}
