namespace Mirilix.Types.Core.Enums
{
    /// <summary>
	/// Vertical Alignment
	/// </summary>
	public enum VerticalAlignmentEnum : byte
    {
        /// <summary>
        /// Top
        /// </summary>
        Top,

        /// <summary>
        /// Middle
        /// </summary>
        Middle,

        /// <summary>
        /// Bottom
        /// </summary>
        Bottom
    }
}
