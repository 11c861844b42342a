namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Holds the system image list indices of a file's icons.
    /// </summary>
    public struct IconIndex
    {
        /// <summary>
        /// Index of the small icon.
        /// </summary>
        public int SmallIcon;

        /// <summary>
        /// Index of the small icon in its open state.
        /// </summary>
        public int OpenSmallIcon;

        /// <summary>
        /// Index of the large icon.
        /// </summary>
        public int LargeIcon;
    }
}
