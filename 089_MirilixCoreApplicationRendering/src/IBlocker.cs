namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// Some object that can potentially be blocked (or not)
    /// </summary>
    public interface IBlocker
    {
        /// <summary>
        /// Whether the application considers the object to be currently blocked
        /// </summary>
        bool IsBlocked { get; }
    }
}
