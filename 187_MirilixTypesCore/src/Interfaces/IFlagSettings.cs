using Mirilix.Types.Core.Enums;

namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// IFlagSettings
    /// </summary>
    public interface IFlagSettings
    {
        /// <summary>
        /// Gets or sets the flags color.
        /// </summary>
        /// <value>
        /// The color of the flags.
        /// </value>
        int FlagsColor { get; set; }

        /// <summary>
        /// Gets or sets the flags font style.
        /// </summary>
        /// <value>
        /// The flags font style.
        /// </value>
        OutlineItemFlagEnu FlagsFontStyle { get; set; }
    }
}
