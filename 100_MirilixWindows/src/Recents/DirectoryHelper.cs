namespace Mirilix.Windows.Recents
{
    /// <summary>
    /// Splits the folder off a recent file's path. Besides local and network paths it takes the web addresses of DMS
    /// files, which System.IO.Path refuses: the folder is everything before the last separator, '\' or '/'.
    /// </summary>
    internal static class DirectoryHelper
    {
        private static readonly char[] SEPARATORS = { '\\', '/' };

        /// <summary>
        /// "C:\Plans\A.pdf" gives "C:\Plans", "C:\A.pdf" the root "C:\", "https://site/Shared/A.pdf" gives
        /// "https://site/Shared"; a bare file name gives an empty string, null gives null.
        /// </summary>
        public static string GetDirectoryName(string pPath)
        {
            if (pPath == null)
            {
                return null;
            }

            int index = pPath.LastIndexOfAny(SEPARATORS);
            if (index < 0)
            {
                return string.Empty;
            }

            // A drive root or a leading separator keeps its separator, as System.IO.Path does.
            if (index == 0 || (index == 2 && pPath[1] == ':'))
            {
                return pPath.Substring(0, index + 1);
            }

            return pPath.Substring(0, index);
        }
    }
}
