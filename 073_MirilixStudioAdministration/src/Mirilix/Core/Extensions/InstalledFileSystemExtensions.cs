namespace Mirilix.Core.Extensions
{
    /// <summary>
    /// Names that locate the installed product on this machine
    /// </summary>
    public static class InstalledFileSystemExtensions
    {
        /// <summary>
        /// The environment variable that holds the product's install folder
        /// </summary>
        public const string MirilixDirectoryString = "MIRILIX_DIR";
    }
}
