/*
 * Carries a tree item together with an IncludeInSync flag; both are set by the constructor and
 * remain settable afterwards.
 */
using DradeZa.Util;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class SetSyncIncludeArgs
    {
        public SetSyncIncludeArgs(ProjectFileTreeViewItem pItem, bool pIncludeInSync)
        {
            ItemNode = pItem;
            IncludeInSync = pIncludeInSync;
        }

        public ProjectFileTreeViewItem ItemNode { get; set; }
        public bool IncludeInSync { get; set; }
    }
}
