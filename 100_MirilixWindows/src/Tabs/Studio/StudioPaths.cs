using Mirilix.Windows.Tabs.Studio;
using System;
using System.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// This class would manage Strings that are common for directory access within Revu
    /// </summary>
    public static class StudioPaths
    {
        /// <summary>
        /// This would return the base path to the user's local projects where we would store files and logs
        /// </summary>
        public static String BasePath
        {
            get
            {
                // This is the per-user local application data folder, which is not roaming.
                var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                path = Path.Combine(path, "Mirilix Software");
                // The folder is not created here. Only GetProjectLocalFilePath creates the
                // directory.
                return Path.Combine(path, "StudioProjects");
            }
        }

        /// <summary>
        /// Initializes the full path of a corresponding Studio Project file or folder that resides on the local machine.
        /// </summary>
        /// <param name="pUserHash">Expected to be a unique value of the user's email address.  This is the MD5 otherwise known as User.Hashcode</param>
        /// <param name="pFileGuid">The Studio GUID of the project file being tracked in ProjectFiles</param>
        /// <param name="pFileName">The File name (with extension) of the local file</param>
        /// <returns> A dynamically generated path based on inputs.</returns>
        /// <remarks> While the paths here used to be designated as static properties, we now return them as a function
        /// because the root projects directory can be user configurable.</remarks>
        public static String GetProjectLocalFilePath(String pUserHash, Guid pFileGuid, String pFileName)
        {
            // Files are grouped per user, so different users on one machine keep separate copies.
            var path = (Path.Combine(BasePath, pUserHash));
            // The GUID has its dashes stripped, giving a 32-character hex folder name for each
            // file.
            path = Path.Combine(path, pFileGuid.ToString().Replace("-", String.Empty));
            // Creating the directory does nothing when it already exists. This ensures the
            // returned path's folder exists before the caller writes.
            Directory.CreateDirectory(path);
            return Path.Combine(path, pFileName);
        }
    }
}
