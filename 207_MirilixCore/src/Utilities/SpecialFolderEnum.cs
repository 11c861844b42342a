namespace Mirilix.Core.Utilities
{
    public enum SpecialFolderEnum
    {
        // Relating to File Dialog functionality. This purpose of virtual folder is
        // to contain network resource (remote filesystem shares)
        Normal = 0,
        /// <summary>
        /// Anything other than 0 stands for a virtual network folder, not a path on disk.
        /// </summary>
        MyNetwork = 1,
        EntireNetwork = 2,
        /// <summary>
        /// The spelling MicrosofWindowsNetwork is part of the member name; callers must use it as
        /// written.
        /// </summary>
        MicrosofWindowsNetwork = 3,
    }
}
