namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Kinds of special shell folders.
    /// </summary>
    public enum SpecialFolderEnum
    {
        /// <summary>
        /// Zero is the value of an unset field, so an uninitialised value reads as Normal.
        /// </summary>
        Normal = 0,
        MyNetwork = 1,
        EntireNetwork = 2,
        MicrosofWindowsNetwork = 3
    }
}
