namespace Mirilix.Studio.Data.Keys
{
    /// <summary>
    /// The default names of a server installation
    /// </summary>
    public static class ExampleSettings
    {
        /// <summary>
        /// The Studio service, which hosts the sessions and their cache
        /// </summary>
        public const string StudioCacheName = Constants.DEFAULT_STUDIO_SERVICE_NAME;
    }
}
