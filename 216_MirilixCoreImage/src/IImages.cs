namespace Mirilix.Core.Image
{
    /// <summary>
    /// Provides image loading implementation.
    /// </summary>
    /// <typeparam name="T">Type of image.</typeparam>
    public interface IImages<T>
    {
        /// <summary>
        /// Load image by name.
        /// </summary>
        /// <param name="name">Image resource path.</param>
        /// <returns>An image or null if not found.</returns>
        T GetImage(string name);
    }
}
