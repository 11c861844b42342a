/*
 * Builds a ListViewItem for a folder that fits the four-column folder view used for files.
 */
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class ProjectFolderExtensions
    {
        public static ListViewItem ToListViewItem(this IProjectFolder pProjectFolder)
        {
            // Status and size are empty strings so the created date stays in the third column,
            // aligned with file items.
            var item = new ListViewItem(new[]
                {
                    pProjectFolder.Name,
                    string.Empty,
                    pProjectFolder.Created.ToLocalTime().ToString(),
                    string.Empty
                }, StudioIcons.ProjectFolderImageKey);

            item.Tag = pProjectFolder;

            return item;
        }
    }
}
