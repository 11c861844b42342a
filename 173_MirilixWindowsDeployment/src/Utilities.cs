using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using System.Windows.Forms;

namespace Mirilix.Windows.Deployment
{
    /// <summary>
    ///     Generic utilities used by the configuration editor.
    /// </summary>
    public static class Utilities
    {

        /// <summary>
        /// Known-folder identifier passed to the shell to locate the user's downloads folder.
        /// </summary>
        static Guid FolderDownloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");

        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string localName,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
            ref int length);

        [DllImport("shlwapi.dll")]
        public static extern bool PathIsNetworkPath(string pszPath);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        static extern int SHGetKnownFolderPath(ref Guid id, int flags, IntPtr token, out IntPtr path);

        public static void OpenLinkInBrowser(string url)
        {
            Process.Start(url);
        }

        public static void CopyToClipboard(string stript)
        {
            if (stript != null)
            {
                System.Windows.Clipboard.SetText(stript);
            }
        }


        public static string GetDownloadsPath()
        {

            // The known-folder API exists only from Windows Vista on, which reports major version
            // 6.
            if (Environment.OSVersion.Version.Major < 6) throw new NotSupportedException();
            IntPtr pathPtr = IntPtr.Zero;
            try
            {
                // The return code is ignored; on failure the pointer stays null, the result is
                // null, and freeing a null pointer is allowed.
                SHGetKnownFolderPath(ref FolderDownloads, 0, IntPtr.Zero, out pathPtr);
                return Marshal.PtrToStringUni(pathPtr);
            }
            finally
            {
                // The shell allocates the string with the COM allocator, so it must be freed here
                // even after it has been copied.
                Marshal.FreeCoTaskMem(pathPtr);
            }
        }

        /// <summary>
        ///     Launch OpenFileDialog to allow user to select one or more files, including
        ///     the default ext and file filters to use, and able to supply a starting directory
        /// </summary>
        /// <param name="defaultExt">default extension to use in file selection</param>
        /// <param name="filter">file filter to apply</param>
        /// <param name="filePaths">selected file paths</param>
        /// <param name="initDir">starting directory to display in selector</param>
        /// <returns>True if successful</returns>
        internal static bool OpenFiles(string defaultExt, string filter, out string[] filePaths, string initDir = null)
        {
            // Starts empty so a cancelled dialog returns false with an empty array rather than
            // null.
            filePaths = new string[0];
            using (var fileDialog = new OpenFileDialog())
            {
                fileDialog.DefaultExt = defaultExt;
                fileDialog.Filter = filter;
                fileDialog.Multiselect = true;
                if (initDir != null) fileDialog.InitialDirectory = initDir;

                var result = fileDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    filePaths = new string[fileDialog.FileNames.Length];
                    for (var i = 0; i < fileDialog.FileNames.Length; i++)
                    {
                        filePaths[i] = GetUNCPath(fileDialog.FileNames[i]);
                    }
                }
            }

            return filePaths.Length != 0;
        }

        /// <summary>
        ///     Launch OpenFileDialog to allow user to select a file, including
        ///     the default ext and file filters to use, and able to supply a starting directory
        /// </summary>
        /// <param name="defaultExt">default extension to use in file selection</param>
        /// <param name="filter">file filter to apply</param>
        /// <param name="filePath">selected file path</param>
        /// <param name="initDir">starting directory to display in selector</param>
        /// <returns>True if successful</returns>
        internal static bool OpenFile(string defaultExt, string filter, out string filePath, string initDir = null)
        {
            filePath = "";
            using (var fileDialog = new OpenFileDialog())
            {
                fileDialog.DefaultExt = defaultExt;
                fileDialog.Filter = filter;
                if (initDir != null) fileDialog.InitialDirectory = initDir;
                var result = fileDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    filePath = GetUNCPath(fileDialog.FileName);
                }
            }

            return !string.IsNullOrEmpty(filePath);
        }

        /// <summary>
        ///     Launch FolderBrowserDialog to allow user to select a folder
        /// </summary>
        /// <param name="folderPath">The path to the selected folder, converted to UNC if on mapped network drive</param>
        /// <returns>True if successful</returns>
        internal static bool OpenFolder(out string folderPath)
        {
            folderPath = "";
            using (var fileFolderDialog = new FolderBrowserDialog())
            {
                var result = fileFolderDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    folderPath = GetUNCPath(fileFolderDialog.SelectedPath);
                }
            }

            return !string.IsNullOrEmpty(folderPath);
        }

        /// <summary>
        ///     This function will take any path, mapped drive letter or otherwise, and
        ///     return the UNC path to that resource
        /// </summary>
        /// <param name="originalPath">Any usable path, including those not possible
        /// to be accessed within application, for example mapped drives</param>
        /// <returns>The full UNC path to the same resource</returns>
        public static string GetUNCPath(string originalPath)
        {
            // Any path with a drive letter that is a mapped network drive is rewritten as a
            // network path, for example a mapped folder and file on Z: become the share path
            // joined with the folder and file; local drives and other paths come back unchanged.
            var sb = new StringBuilder(512);
            var size = sb.Capacity;

            // Requiring more than two characters skips bare drive forms such as "Z:".
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                // this is a path with drive letter
                var firstChar = originalPath[0];
                if (((firstChar >= 'a') && (firstChar <= 'z')) || ((firstChar >= 'A') && (firstChar <= 'Z')))
                {
                    // first char is a letter
                    if (WNetGetConnection(originalPath.Substring(0, 2), sb, ref size) == 0)
                    {
                        // connection info exists and is properly retrieved
                        var pathRoot = Path.GetPathRoot(originalPath);
                        // GetFullPath normalises segments such as ".." before the root is
                        // stripped, so only the remaining relative part is appended to the share.
                        var pathRemaining = Path.GetFullPath(originalPath).Substring(pathRoot.Length);
                        return Path.Combine(sb.ToString().TrimEnd(), pathRemaining);
                    }
                }
            }

            return originalPath;
        }

    }
}
