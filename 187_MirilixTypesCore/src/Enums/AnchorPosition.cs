namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Anchor Position
    /// </summary>
    public enum AnchorPosition
    {
        /// <summary>
        /// Upper Left
        /// </summary>
        UpperLeft,

        /// <summary>
        /// Lower Left
        /// </summary>
        LowerLeft,

        /// <summary>
        /// Upper Right
        /// </summary>
        UpperRight,

        /// <summary>
        /// Lower Right
        /// </summary>
        LowerRight,

        /// <summary>
        /// Center
        /// </summary>
        Center,

        /// <summary>
        /// Upper Center
        /// </summary>
        UpperCenter,

        /// <summary>
        /// Lower Center
        /// </summary>
        LowerCenter,

        /// <summary>
        /// Left Center
        /// </summary>
        LeftCenter,

        /// <summary>
        /// Right Center
        /// </summary>
        RightCenter,

        /// <summary>
        /// Automatic (appended: the engine's default stamp anchor)
        /// </summary>
        Automatic
    }
}
