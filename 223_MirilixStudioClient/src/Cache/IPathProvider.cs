namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Returns a full path for the item.
    /// </summary>
    public interface IPathProvider
    {
        /// <summary>
        /// Return a full hierarchy path - slash delimited - looking something like PublicProjectID/factories/Rubber Duck
        /// </summary>
        /// <returns></returns>
        string GetPath();
    }

   /// <summary>
    /// Returns a full path for the item.
    /// </summary>
    public interface IPathProvider<in TKey>
    {
        /// <summary>
        /// Return a full hierarchy path - slash delimited - looking something like PublicProjectID/factories/Rubber Duck
        /// </summary>
        /// <returns></returns>
        string GetPath(TKey key);
    }
}
