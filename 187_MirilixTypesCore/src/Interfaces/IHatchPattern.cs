namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// IHatchPattern
    /// </summary>
    public interface IHatchPattern
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
         string Name { get; }
    }
}
