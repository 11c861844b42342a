namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Markup apply mode
    /// </summary>
    public enum MarkupApplyMode
    {
        /// <summary>
        /// New Copy Of A
        /// </summary>
        NewCopyOfA,
        /// <summary>
        /// New Copy Of B
        /// </summary>
        NewCopyOfB
    }
}
