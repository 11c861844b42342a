namespace Mirilix.Windows.Support
{
    /// <summary>
    /// The names of the commands the running instances send one another through MultiRevuManager.
    /// </summary>
    public static class MultiRevuManagerCommands
    {
        /// <summary>
        /// The machine license cache changed: the instances that get it raise their entitlement change.
        /// </summary>
        public const string RefreshMachineLicenseCacheCommand = "RefreshMachineLicenseCache";
    }
}
