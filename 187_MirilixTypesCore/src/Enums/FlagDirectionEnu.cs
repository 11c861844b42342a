namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Flag direction
    /// </summary>
    public enum FlagDirectionEnu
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
