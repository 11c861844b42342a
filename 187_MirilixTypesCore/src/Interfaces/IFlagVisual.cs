using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// IFlagVisual
    /// </summary>
    public interface IFlagVisual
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
        BBColor Color { get; set; }

        /// <summary>
        /// Gets or sets the font style.
        /// </summary>
        /// <value>The font style.</value>
        OutlineItemFlagEnu FontStyle { get; set; }
    }
}
