namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Fixed texts the operations store and compare.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Where a project keeps its files (Project.ContentHost); clients read "db" in any case
        /// as the server's database and anything else as cloud storage.
        /// </summary>
        internal static class ProjectContentHost
        {
            internal const string DB = "DB";
            internal const string S3 = "S3";
        }
    }
}
