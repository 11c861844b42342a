/*
 * Builds a ListViewItem for a project whose four subitems follow the columns set by
 * SwitchToProjectViewContext.
 */
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class ProjectExtensions
    {
        public static ListViewItem ToListViewItem(this IProject pProject)
        {
            var item = new ListViewItem(new[]
                {
                    pProject.Name,
                    pProject.PublicID,
                    pProject.Created.ToLocalTime().ToString(),
                    pProject.Type.ToString()
                }, StudioIcons.ProjectImageKey);

            // Tag keeps a reference to the project on the item.
            item.Tag = pProject;

            return item;
        }
    }
}
