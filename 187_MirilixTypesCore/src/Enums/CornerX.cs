namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Corner X
    /// </summary>
    public enum CornerX
    {
        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Right
        /// </summary>
        Right
    }
}
