using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// IBookmarkVisual
    /// </summary>
    public interface IBookmarkVisual
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        BBColor? Color { get; set; }

        /// <summary>
        /// Gets or sets the flags.
        /// </summary>
        /// <value>The flags.</value>
        OutlineItemFlagEnu Flags { get; set; }
    }
}
