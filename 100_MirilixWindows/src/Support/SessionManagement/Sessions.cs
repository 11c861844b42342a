namespace Mirilix.Windows.Support.SessionManagement
{
    /// <summary>
    /// The session files the program opens.
    /// </summary>
    public static class Sessions
    {
        /// <summary>
        /// The (lower-case) extension of a package: remote documents sent together, which the program opens as a package.
        /// </summary>
        public const string PackageExtension = ".bfx";
    }
}
