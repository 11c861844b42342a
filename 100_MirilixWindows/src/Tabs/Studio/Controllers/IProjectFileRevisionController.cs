/*
 * Controller for a file's revision list that loads revisions and opens or restores a chosen
 * revision.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    public interface IProjectFileRevisionController : IController<IProjectFileRevisionModel>
    {
        void LoadRevisions();

        void OpenRevision(IProjectFileRevision selectedItem);

        void RestoreRevision(IProjectFileRevision selectedItem);
    }
}
