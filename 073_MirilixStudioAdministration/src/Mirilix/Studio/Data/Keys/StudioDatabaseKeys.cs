namespace Mirilix.Studio.Data.Keys
{
    /// <summary>
    /// The names of the server's SQL databases and the database version that this administration
    /// tool works with
    /// </summary>
    public static class StudioDatabaseKeys
    {
        /// <summary>
        /// The Enterprise SQL database
        /// </summary>
        public const string StudioName = Constants.DEFAULT_DATABASE_NAME;

        /// <summary>
        /// The cache SQL database
        /// </summary>
        public const string CacheName = Constants.DEFAULT_CACHE_DATABASE_NAME;

        /// <summary>
        /// The version of Constants.CURRENT_DATABASE_VERSION, in the form that System.Version reads
        /// </summary>
        public const string Version = "3.0";
    }
}
