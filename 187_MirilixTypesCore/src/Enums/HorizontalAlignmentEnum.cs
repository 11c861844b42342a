namespace Mirilix.Types.Core.Enums
{
    /// <summary>
	/// Horizontal Alignment
	/// </summary>
	public enum HorizontalAlignmentEnum : byte
    {
        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Center
        /// </summary>
        Center,

        /// <summary>
        /// Right
        /// </summary>
        Right
    }
}
