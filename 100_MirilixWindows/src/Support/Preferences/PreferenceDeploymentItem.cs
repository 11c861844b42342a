/*
 * Describes one category of preference files to deploy: where its default files come from, where
 * the user's copies go, which file pattern selects them, and which PreferenceType it stands for.
 * Both directories are created as soon as the item is built.
 */
using Mirilix.Core.Utilities.IO;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Support.Preferences
{
    public class PreferenceDeploymentItem : IPreferenceDeploymentItem
    {
        /// <summary>
        /// Creating the directories here means the later file listings and copies always run
        /// against folders that exist.
        /// </summary>
        public PreferenceDeploymentItem(string sourceDirectory, string targetDirectory, PreferenceType type, string fileExtension)
        {
            SourceDirectory = sourceDirectory;
            if (!System.IO.Directory.Exists(SourceDirectory))
            {
                System.IO.Directory.CreateDirectory(SourceDirectory);
            }
            TargetDirectory = targetDirectory;
            if (!System.IO.Directory.Exists(TargetDirectory))
            {
                System.IO.Directory.CreateDirectory(TargetDirectory);
            }
            Type = type;
            FileExtension = fileExtension;
        }

        public PreferenceType Type { get; }
        public string SourceDirectory { get; }
        public string TargetDirectory { get; }
        public string FileExtension { get; }

        /// <summary>
        /// Both listings use the same FileExtension pattern, so source and target are always
        /// compared over the same kind of file.
        /// </summary>
        public string[] GetSourceFiles()
            => BBDirectory.GetFilesSafe(SourceDirectory, FileExtension);

        public string[] GetTargetFiles()
            => BBDirectory.GetFilesSafe(TargetDirectory, FileExtension);
    }
}
